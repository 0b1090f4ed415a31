namespace TalvoTec.Custom.Pages.Home
{
    using TalvoTec.Custom.AccountTemplates;
    using TalvoTec.Custom.AccountTemplates.Views.Common;
    using TalvoTec.Custom.Interfaces;
    using TalvoTec.Pages.Tutors;

    //
    // Summary:
    //     Represents the Home page for the tuitions user hub, allowing navigation to different
    // modules and actions.
    //
    // Method: TuitionsHomePage_NavigatedTo(object sender, NavigatedToEventArgs e) Sets
    //     the reference to the current Home page when navigating. Updates the UI with
    // the tutorial status on the first load.
    //
    // Method: FreezeUI() Shows the blocking layout and starts the activity indicator.
    //
    // Method: UnFreezeUI() Hides the blocking layout and stops the activity indicator.
    //
    // Method: TutorSearchImage_Tapped(object sender, EventArgs e) Handles the tap event
    // on the tutor search image to display the Marketplace page.
    //
    // Method: OnlineSessionImage_Tapped(object sender, EventArgs e) Handles the tap event
    // on the online session image to display the Online Sessions page.
    //
    // Method: DisplayMarketPlacePage() Displays the Marketplace page to let parents
    // hire a tutor.
    //
    // Method: DisplayOnlineSessionsPage() Displays the Online Sessions page.
    //
    // Method: UpdateLocalNotificationStatus() Updates the local notification status.
    //
    // Method: ActionOnTimerTick(object timer) Represents the logic to execute on each
    // tick of the notification checking timer.
    //
    // Method: UpdateUIModulesTutorialStatus() Updates the tutorial status for all UI
    // modules found in the specified layout.
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TuitionsHomePage : ContentPage, INotificationStatusHomePage, IFreezableView
    {
        public int NotificationCheckTimerInterval { get; set; }

        //
        // Summary:
        //     Gets or sets the notification checking timer.
        public System.Threading.Timer NotificationCheckingTimer { get; set; }
        private bool firstLoad = true;

        public TuitionsHomePage()
        {
            InitializeComponent();
            NavigatedTo += TuitionsHomePage_NavigatedTo;
        }

        //Set the reference to the current Home page
        private void TuitionsHomePage_NavigatedTo(object? sender, NavigatedToEventArgs e)
        {
            // Runs on every navigation to this page, not just the first, so returning from a
            // pushed page makes this instance the current home page again.
            StaticReferences.CurrentHomePage = this;

            // The tutorial hints are updated once per page instance; later navigations back to the
            // page skip the update.
            if (!firstLoad) return;

            UpdateUIModulesTutorialStatus();
            // Cleared only after the update returns, so if UpdateUIModulesTutorialStatus throws,
            // the next navigation tries again.
            firstLoad = false;
        }

        // Method to freeze the UI
        public void FreezeUI()
        {
            mainActivityIndicator.IsRunning = true;
            // The blocker sits at ZIndex 100 and spans the three rows and columns holding the
            // tiles, so while visible it takes taps meant for them.
            BlockerVerticalLayout.IsVisible = true;
        }

        // Method to unfreeze the UI
        public void UnFreezeUI()
        {
            mainActivityIndicator.IsRunning = false;
            // Undoes FreezeUI; with no counter, one call unfreezes even after several FreezeUI
            // calls.
            BlockerVerticalLayout.IsVisible = false;
        }

        /// <summary>
        /// Empty on purpose: attaching a tap recognizer is what lets the transparent blocker catch
        /// taps that would otherwise reach the tiles.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {
        }

        public void UpdateUIModulesTutorialStatus()
        {
            AdministratorHomePage.UpdateTutorialStatus(mainGrid);
        }

        /// <summary>
        /// async void because it handles an event; an exception from the awaited navigation is not
        /// returned to any caller.
        /// </summary>
        private async void TutorSearchImage_Tapped(object sender, EventArgs e)
        {
            await DisplayMarketPlacePage();
        }

        private async void OnlineSessionImage_Tapped(object sender, EventArgs e)
        {
            await DisplayOnlineSessionsPage();
        }

        //Method to display the Marketplace page
        public static async Task DisplayMarketPlacePage()
        {
            // Static, so it can run without a page instance; it pushes onto the current Shell's
            // navigation stack, and each tap pushes a new page.
            await Shell.Current.Navigation.PushAsync(new MarketplacePage());
        }

        //Method to display the Online Sessions page
        public static async Task DisplayOnlineSessionsPage()
        {
            await Shell.Current.Navigation.PushAsync(new TalvoTec.Custom.Pages.Tuition.MySessionsPage(true));
        }

        // Placeholder method for updating local notification status
        public void UpdateLocalNotificationStatus()
        {
        }

        // Placeholder method for the logic to execute on each tick of the notification checking timer
        public void ActionOnTimerTick(object timer)
        {
        }
    }
}
