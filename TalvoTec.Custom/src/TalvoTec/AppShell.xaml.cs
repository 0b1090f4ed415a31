using TalvoTec.Custom.Pages;
using ModelsSharedProject.DataModels;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.ViewModels.Order;

namespace TalvoTec
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            Shell.SetItemTemplate(this, CreateFlyoutItemTemplate());
        }

        private static DataTemplate CreateFlyoutItemTemplate()
        {
            // The factory runs once per flyout row, so each row gets its own grid, image and
            // label.
            return new DataTemplate(() =>
            {
                // Star widths split 1:8, so the icon column takes one ninth of the row.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                        new ColumnDefinition(new GridLength(8, GridUnitType.Star))
                    }
                };

                var icon = new Image
                {
                    Margin = new Thickness(5),
                    HeightRequest = DeviceInfo.Platform == DevicePlatform.WinUI ? 15 : 45
                };
                // Binding paths are plain strings; a misspelt property name leaves the row blank
                // rather than throwing.
                icon.SetBinding(Image.SourceProperty, "FlyoutIcon");
                grid.Children.Add(icon);

                var title = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Start,
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetColumn(title, 1);
                title.SetBinding(Label.TextProperty, "Title");
                grid.Children.Add(title);

                return grid;
            });
        }

        // Absolute routes of the shell contents that pages navigate to.
        public const string WelcomePageRoute = "//WelcomePage";
        public const string InitialStartupAccountQueryPage = "//StartupAccountQueryPage";
        public const string InitialStoryBoardPageRoute = "//SimpleStartupStoryBoardPage";
        public const string EcommerceModeSelectionPageRoute = "//ShoppingModeSelectionPage";

        /// <summary>
        /// True once the first use is over (StaticReferences.UpdateAppStartingPageSettings sets it
        /// from the stored user info); false shows the setup wizard.
        /// </summary>
        public bool IsFinalState { get; set; }

        /// <summary>
        /// Shows the one set of items that fits the state: the setup wizard during first use, the
        /// login page once the user has logged off, otherwise the home pages, with the home page of
        /// the current role.
        /// </summary>
        public void UpdateShellView()
        {
            bool showLogin = IsFinalState && !LoginPage.IsLoggedIn && !StaticReferences.DataBase.MainUserInfoAccount.StayLoggedIn;
            bool showHome = IsFinalState && !showLogin;

            FirstTimeFlyoutItems.IsVisible = !IsFinalState;
            LoginFlyoutItems.IsVisible = showLogin;
            SteadyStateFlyoutItems.IsVisible = showHome;

            if (showHome)
            {
                UpdateHomePageForCurrentRole();
            }

            CurrentItem = !IsFinalState ? FirstTimeFlyoutItems : showLogin ? LoginFlyoutItems : SteadyStateFlyoutItems;
            InterimFlyoutItems.IsVisible = false;
        }

        /// <summary>
        /// Keeps the current role when the user still has it, else takes the first active role,
        /// and makes that role's home page the only one shown in the Home tab.
        /// </summary>
        private void UpdateHomePageForCurrentRole()
        {
            var roles = StaticReferences.ActiveUserRoles;
            if (roles == null || !roles.Contains(StaticReferences.CurrentRole))
            {
                StaticReferences.CurrentRole = roles?.FirstOrDefault();
            }

            string role = StaticReferences.CurrentRole;
            ShellContent homePage = AuthorizedAppRoles.IsStudentRole(role) ? ParentHomePageShell
                : AuthorizedAppRoles.IsTeacherRole(role) ? TeacherHomePageShell
                : AuthorizedAppRoles.IsAdminRole(role) ? AdministratorHomePageShell
                : AuthorizedAppRoles.IsAccountsRole(role) ? AccountantHomePageShell
                : AuthorizedAppRoles.IsAuditorRole(role) ? BranchSummaryHomePageShell
                : GeneralUserHomePageShell;

            foreach (var shellContent in new[] { ParentHomePageShell, BranchSummaryHomePageShell, GeneralUserHomePageShell, TeacherHomePageShell, AdministratorHomePageShell, AccountantHomePageShell })
            {
                shellContent.IsVisible = shellContent == homePage;
            }
            HomePagesTabItem.CurrentItem = homePage;
            // Hiding the other home pages may have moved the shell off the Home tab.
            SteadyStateFlyoutItems.CurrentItem = HomePagesTabItem;

            Shell.SetFlyoutItemIsVisible(SwitchRoleMenuItem, roles != null && roles.Count > 1);
            Shell.SetFlyoutItemIsVisible(OrdersMenuItem, StaticReferences.IsUserAnOnlineStoreManager);
            // Tutors are the users with a professional account (ProfessionalAccountPage).
            TuitionsShellContent.IsVisible = StaticReferences.DataBase.MainUserInfoAccount.ProfessionalTablePK != null;
        }

        public void UpdateCartIcon(bool isCartFull)
        {
            CheckoutShellContent.Icon = ImageSource.FromFile(isCartFull ? "cart_full.png" : "cart_empty.png");
        }

        public void UpdateNotificationIcon(bool areThereNewNotifications)
        {
            NotificationsShellContent.Icon = ImageSource.FromFile(areThereNewNotifications ? "outlined_notification_new.png" : "outlined_notification.png");
        }

        /// <summary>
        /// Leaves the startup page for the page that fits the stored state, then logs a user who
        /// stays logged in back in; LoginPage.LoginComplete then shows the role's home page.
        /// </summary>
        private async void MainShell_Loaded(object sender, EventArgs e)
        {
            UpdateShellView();

            if (IsFinalState && !LoginPage.IsLoggedIn)
            {
                await LoginPage.BackgroundLogin();
            }
        }

        private async void SwitchRoleMenuItem_Clicked(object sender, EventArgs e)
        {
            var roles = StaticReferences.ActiveUserRoles;
            if (roles == null || roles.Count == 0)
            {
                return;
            }

            string choice = await DisplayActionSheet("Switch Roles", "Cancel", null, roles.Select(r => AuthorizedAppRoles.AliasDictionary.TryGetValue(r, out var alias) ? alias : r).ToArray());
            string role = roles.FirstOrDefault(r => r == choice || (AuthorizedAppRoles.AliasDictionary.TryGetValue(r, out var alias) && alias == choice));
            if (role == null)
            {
                return;
            }

            StaticReferences.CurrentRole = role;
            UpdateShellView();
            FlyoutIsPresented = false;
        }

        private async void AboutUsMenuItem_Clicked(object sender, EventArgs e)
        {
            FlyoutIsPresented = false;
            await Navigation.PushAsync(new AboutUsPage());
        }

        private async void ContactUsMenuItem_Clicked(object sender, EventArgs e)
        {
            FlyoutIsPresented = false;
            await Navigation.PushAsync(new ContactUsPage());
        }

        /// <summary>
        /// The menu entry is shown to online store managers only, so it lists all orders.
        /// </summary>
        private async void OrdersMenuItem_Clicked(object sender, EventArgs e)
        {
            FlyoutIsPresented = false;
            var orderPage = new OrderRegistrationAndInfoPage(new OnlineStoreManagerOrderRegistrationViewModel());
            if (await orderPage.LoadHostPageData())
            {
                await Navigation.PushAsync(orderPage);
            }
        }
    }
}
