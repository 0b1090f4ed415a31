/*
 * Builds the flyout menu page and gives it a private view model with a fixed list of five menu
 * entries, each holding a ready-made page wrapped in a NavigationPage. The constructor sets that
 * view model as the binding context and publishes the XAML list view through the ListView field,
 * so other code can reach the menu and its entries.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui;


using System.Linq;

using TalvoTec;

namespace TalvoTec.Custom.AccountTemplates.Views.RootPages
{
    public partial class MainFlyoutPageMaster : ContentPage
    {
        public ListView ListView;
        public ActivityIndicator RefActivityIndicator;

        public Page MainLoginPage
        {
            get
            {
                // Finds the entry whose TargetType is LoginPage and returns its stored page. This
                // needs the binding context to still be the private view model, or the cast gives
                // null and this throws; First also throws if no such entry exists.
                return (this.BindingContext as MainFlyoutPageMasterViewModel).MenuItems.Where(x => x.TargetType == typeof(LoginPage)).First().ViewPage;
            }
        }
        
        public MainFlyoutPageMaster()
        {
            InitializeComponent();

            BindingContext = new MainFlyoutPageMasterViewModel();
            // The list view comes from InitializeComponent, so this assignment must follow it.
            ListView = MenuItemsListView;
        }
        class MainFlyoutPageMasterViewModel : INotifyPropertyChanged
        {
            public ObservableCollection<MainFlyoutPageFlyoutMenuItem> MenuItems { get; set; }

            public MainFlyoutPageMasterViewModel()
            {
                // Every page is created here once, so choosing an entry again reuses the same
                // NavigationPage and its navigation stack.
                MenuItems = new ObservableCollection<MainFlyoutPageFlyoutMenuItem>(new[]
                    {
                        new MainFlyoutPageFlyoutMenuItem { Id = 0, Title = "My Account", TargetType = typeof(LoginPage), ViewPage = new NavigationPage( new LoginPage()) },
                        new MainFlyoutPageFlyoutMenuItem { Id = 1, Title = "Home", TargetType = typeof(AccountAppPlaceholderHomePage), ViewPage = new NavigationPage( new AccountAppPlaceholderHomePage()) },
                        new MainFlyoutPageFlyoutMenuItem { Id = 2, Title = "Notifications", TargetType = typeof(NotificationsPage), ViewPage = new NavigationPage( new NotificationsPage()) },
                        new MainFlyoutPageFlyoutMenuItem { Id = 3, Title = "Contact Us", TargetType = typeof(ContactUsPage), ViewPage = new NavigationPage( new ContactUsPage()) },
                        new MainFlyoutPageFlyoutMenuItem { Id = 4, Title = "About Us", TargetType = typeof(AboutUsPage), ViewPage = new NavigationPage( new AboutUsPage()) },
                    });
            }
            
            #region INotifyPropertyChanged Implementation
            public event PropertyChangedEventHandler PropertyChanged;
            void OnPropertyChanged([CallerMemberName] string propertyName = "")
            {
                // With no subscribers the event is null, so it returns without raising anything.
                if (PropertyChanged == null)
                    return;
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion
        }
    }
}
