/*
 * An account home page that wires navigation and taps to actions on the shared StaticReferences
 * state. Each time the page is navigated to, it registers itself as the current home page and
 * shows the family-link button only for the "Parent" role. Module setup and the notification timer
 * start only on the first navigation. Tap handlers load a page's data while animating the tapped
 * button, then push that page. Account deletion takes three confirmations, a server call and a
 * reset of the locally stored account.
 */
using TalvoTec.Custom.AccountTemplates.Views.Pages;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Authentication;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.Pages.StoryBoards;
using TalvoTec.Custom.Pages.SubPages.Payments;
using TalvoTec.Custom.ViewModels.Order;
using ModelsSharedProject;

namespace TalvoTec.Custom.AccountTemplates.Views;

public partial class AccountInfoHomePage : ContentPage,INotificationStatusHomePage, IFreezableView, IHomePage
{
    public Timer? NotificationCheckingTimer { get; set; }

    /// <summary>
    /// Cleared at the end of the first NavigatedTo, so later navigations skip the one-time setup
    /// and do not restart the timer.
    /// </summary>
    private bool firstLoad = true;
    /// <summary>
    /// Five minutes is 300000 ms, used as both the first delay and the repeat period.
    /// </summary>
    public int NotificationCheckTimerInterval { get;set; } = (int)TimeSpan.FromMinutes(5).TotalMilliseconds;
    public AccountInfoHomePage()
	{
		InitializeComponent();
        NavigatedTo += AccountInfoHomePage_NavigatedTo;
        // A timer built with only a callback does not fire until Change is called in the first
        // NavigatedTo.
        NotificationCheckingTimer = new Timer(ActionOnTimerTick);
    }

    private void AccountInfoHomePage_NavigatedTo(object? sender, NavigatedToEventArgs e)
    {
        StaticReferences.CurrentHomePage = this;

        // Checked on every navigation, not only the first, so a role change is shown when the user
        // returns to the page.
        if (StaticReferences.CurrentRole == "Parent")
        {
            FamilyLinkButton.IsVisible = true;
        }
        else
        {
            FamilyLinkButton.IsVisible = false;
        }

        if (!firstLoad)
            return;

       UpdateUIModulesTutorialStatus();
       UpdateUIModulesAccordingToPolicy();
       UpdateLocalNotificationStatus();

        // Starts ticking only after the first module and notification updates have run.
        NotificationCheckingTimer.Change(NotificationCheckTimerInterval, NotificationCheckTimerInterval);

        firstLoad=false;
    }

    private async void UserInfoLabel_Tapped(object? sender, EventArgs e)
    {
        UserModelViewPage page = new UserModelViewPage();
        var imageButton = sender as Custom.AccountTemplates.Views.Common.CustomImageButton;
        imageButton?.StartAnimation();
        // The data is loaded before the push so the page opens already filled, and the button
        // animates for as long as the load runs.
        await page.PreLoadData();
        imageButton?.StopAnimation();
        await Shell.Current.Navigation.PushAsync(page);
    }

    private async void SignOutLabel_Tapped(object? sender, EventArgs e)
    {
        if(await DisplayAlert("Sign out", "Proceed with Signing Out?","Yes","No"))
        {
            LoginPage.LogOff();
        }
    }

    private async void AddRoles_Tapped(object? sender, EventArgs e)
    {
        var button = sender as Custom.AccountTemplates.Views.Common.CustomImageButton;

        button?.StartAnimation();

        await Shell.Current.Navigation.PushAsync(new AddRoleStoryBoardPage());

        // The animation stops only after the push has completed.
        button?.StopAnimation();
    }

    private async void FamilyLink_Tapped(object? sender, EventArgs e)
    {
        await Shell.Current.Navigation.PushAsync(new FamilyLinkSharingOptionsPage());
    }

    private async void Orders_Tapped(object? sender, EventArgs e)
    {
       var orderViewModel = new OrderRegistrationViewModel();

       var orderPage = new OrderRegistrationAndInfoPage(orderViewModel);

        var button = sender as Custom.AccountTemplates.Views.Common.CustomImageButton;

        button?.StartAnimation();
        // The page is pushed only if its data loaded; on false the user stays on this page.
        bool state = await orderPage.LoadHostPageData();
        button?.StopAnimation();

        if(state)
        {
            await Shell.Current.Navigation.PushAsync(orderPage);
        }
       
    }


    /// <summary>
    /// Pairs with UnFreezeUI; a caller that freezes must unfreeze on every exit path, as the
    /// deletion and payments handlers do.
    /// </summary>
    public void FreezeUI()
    {
        mainActivityIndicator.IsRunning = true;
        BlockerVerticalLayout.IsVisible = true;
    }

    public void UnFreezeUI()
    {
        mainActivityIndicator.IsRunning = false;
        BlockerVerticalLayout.IsVisible = false;
    }

    private void TapGestureRecognizer_Tapped(object? sender, TappedEventArgs e)
    {

    }

    private async void DeleteAccount_Tapped(object? sender, EventArgs e)
    {
        // The overlay stays up across all the dialogs, so only the dialogs can be used during
        // deletion.
        FreezeUI();

        if (!(await Shell.Current.DisplayAlert("Delete Account", "Are you sure you want to delete your account?", "yes", "no")))
        {
            UnFreezeUI();
            return;
        }
        
        if (await Shell.Current.DisplayAlert("User Information","The following information will be deleted:\n1) All personal information including Name,Email Address and Contact Number\n2)Any role specific information that the app uses e.g. teacher or parent roles.", "confirm", "cancel"))
        {
            // The match is exact and case-sensitive; a cancelled prompt does not return "delete",
            // so it also aborts.
            if (await Shell.Current.DisplayPromptAsync("Approve Deletion", "Type the word delete", "OK", "Cancel", initialValue: "") != "delete")
            {
                UnFreezeUI();
                return;
            }

            // The stored JWT of the main account is passed with the delete request.
            var result = await StaticReferences.HttpCommsObject.DeleteEntity("Users/DeleteAccount", StaticReferences.DataBase.MainUserInfoAccount.JWTToken, null);

            if (result.IsSuccessStatusCode)
            {
                var account = StaticReferences.DataBase.MainUserInfoAccount;

                // The local record is reset to an empty, unverified, role-less account with key
                // "-1", then saved so the cleared state remains.
                account.UserTablePK = "-1";
                account.JWTToken = "";
                account.MobileNumber = "";
                account.EmailAddress = "";
                account.ApplicationUserId = "";
                account.DoRolesExist = false;
                account.HasEmailBeenVerified = false;
                account.HasPhoneNoBeenVerified = false;

                await StaticReferences.DataBase.UpdateUserInfoAsync(account);

                await Shell.Current.DisplayAlert("Account Deleted", "The app will now close, please delete and re-install the app for future usage.", "ok");

                throw new Exception();
            }

            UnFreezeUI();

        }


        UnFreezeUI();

    }

    public void UpdateUIModulesTutorialStatus()
    {
        Custom.Pages.Home.AdministratorHomePage.UpdateTutorialStatus(mainGrid);
    }

    public void UpdateUIModulesAccordingToPolicy()
    {

    }

    public async void UpdateLocalNotificationStatus()
    {
    }
    public void ActionOnTimerTick(object? timer)
    {
        // Timer callbacks run on a thread-pool thread, so the update is sent to the main thread,
        // where UI work must run.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            UpdateLocalNotificationStatus();
        });
    }

    private async void PaymentsSummary_Tapped(object? sender, EventArgs e)
    {
        // The overlay covers both the preload and the push, and is removed once the push
        // completes.
        FreezeUI();
        var page = new PaymentsPage();
       await page.PreLoadData();
       await Shell.Current.Navigation.PushAsync(page);
        UnFreezeUI();
    }
}
