/*
 * Returns the object that an item is sorted by.
 */
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.Pages.SubViews.Common;

public delegate object SortItemsDelegate(object item);
