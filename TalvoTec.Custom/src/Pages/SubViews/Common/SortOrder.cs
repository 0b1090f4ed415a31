/*
 * Sort options: ascending, descending or Default.
 */
namespace TalvoTec.Custom.Pages.SubViews.Common
{
#nullable enable
    public enum SortOrder
    {
        Ascending,
        Descending,
        Default
    }
}
