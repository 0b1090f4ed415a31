/*
 * Code-behind for the flyout's detail content page; it only loads its XAML.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.RootPages;

public partial class MainFlyoutPageDetail : ContentPage
{
    public MainFlyoutPageDetail()
    {
        InitializeComponent();
    }
}
