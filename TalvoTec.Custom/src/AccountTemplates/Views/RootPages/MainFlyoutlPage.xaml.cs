/*
 * Runs the app's flyout shell and decides which page fills the detail area. A placeholder page
 * with an activity message is shown first. When StaticReferences raises VirtualUserReady, a
 * placeholder still on screen is swapped for the shared home page if the user is logged in, or for
 * the login page if not. Menu selections do nothing until the virtual app is ready. While logged
 * out, every entry except login is blocked with an alert.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.RootPages;

public partial class MainFlyoutPage : FlyoutPage
{
    public Page MainLoginPage
    {
        get => flyoutPage.MainLoginPage;
    }

    public MainFlyoutPage()
    {
        InitializeComponent();
        flyoutPage.ListView.ItemSelected += ListView_ItemSelected;
        this.Detail = new AccountAppPlaceholderHomePage();
        ((AccountAppPlaceholderHomePage)this.Detail).EnableActivity("Preparing for communication with server.");
        StaticReferences.VirtualUserReady += (s, e) =>
        {
            // The detail is replaced only if the placeholder is still showing, so a page already
            // chosen from the menu is never overridden.
            if (this.Detail.GetType() == typeof(AccountAppPlaceholderHomePage))
            {
                if (LoginPage.IsLoggedIn)
                    this.Detail = StaticReferences.HomePageObject;
                else
                    this.Detail = this.MainLoginPage;
            }
        };
    }

    private async void ListView_ItemSelected(object? sender, SelectedItemChangedEventArgs e)
    {
        if (StaticReferences.IsVirtualAppReady() == false)
            return;

        var item = e.SelectedItem as MainFlyoutPageFlyoutMenuItem;

        if (item == null) return;

        // The login entry stays reachable while logged out, so the user can sign in.
        if (item.TargetType != typeof(LoginPage) && LoginPage.IsLoggedIn == false)
        {
            await DisplayAlert("User not Registered or Logged In", "Please log in or create an account to use the App. Thanks", "OK");
            return;
        }

        // The home entry uses the shared HomePageObject rather than the item's own page. Choosing
        // login while already logged in leaves the detail unchanged.
        if (item.TargetType == typeof(AccountAppPlaceholderHomePage))
        {
            var HomePage = StaticReferences.HomePageObject;
            this.Detail = HomePage;
        }
        else if (item.TargetType == typeof(LoginPage) && LoginPage.IsLoggedIn == true)
        {
        }
        else
        {
            item.ViewPage.Title = item.Title;
            this.Detail = item.ViewPage;
        }

        // ItemSelected fires only when the selection changes, so clearing it lets the same entry
        // be chosen again.
        flyoutPage.ListView.SelectedItem = null;
    }

    private void FlyoutPage_Appearing(object sender, EventArgs e)
    {
        this.Flyout.Title = StaticReferences.ApplicationName;

        if (StaticReferences.IsVirtualAppReady() == false)
            return;


        // Unlike the ready event, this path never shows the login page, so a logged-out user keeps
        // the placeholder.
        if (this.Detail.GetType() == typeof(AccountAppPlaceholderHomePage) && LoginPage.IsLoggedIn == true)
        {
            this.Detail = StaticReferences.HomePageObject;
        }

    }
}
