/*
 * Predicate telling whether an item matches a search string.
 */
namespace TalvoTec.Custom.Pages.SubViews.Common;

public delegate bool SearchItemsDelegate(object item, string str);
