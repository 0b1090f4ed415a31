/*
 * Delegate returning a List and an ObservableCollection of the same item type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.Pages.SubViews.Common;

public delegate Tuple<List<T>, ObservableCollection<T>> RefreshItemsDelegate<T>();
