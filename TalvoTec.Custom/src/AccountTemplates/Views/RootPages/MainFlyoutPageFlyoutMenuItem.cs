/*
 * A plain data item for a flyout menu entry. It holds an id, a title, a target type that defaults
 * to its own type, and a navigation page.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;

namespace TalvoTec.Custom.AccountTemplates.Views.RootPages;

public class MainFlyoutPageFlyoutMenuItem
{
    public MainFlyoutPageFlyoutMenuItem()
    {
        TargetType = typeof(MainFlyoutPageFlyoutMenuItem);
    }

    public int Id { get; set; }

    public string Title { get; set; }

    public Type TargetType { get; set; }
    
    private NavigationPage _ViewPage;
    public NavigationPage ViewPage { get; set; }
}
