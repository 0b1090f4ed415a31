/*
 * Home page for general users that, on its first navigation, applies tutorial status and the
 * "Parent" module policy to its grid and starts the notification timer. Later navigations only
 * record the page as the current home page. The timer ticks every 300000 ms (five minutes), and
 * each tick moves to the main thread to refresh the notification status. Tap handlers hand
 * navigation and dialogs to static helpers on other home pages. FreezeUI and UnFreezeUI show and
 * hide a spinner and a blocking overlay.
 */
using System;
using System.Net.Mail;
using System.Threading;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.AccountTemplates.Views;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Interfaces;

namespace TalvoTec.Custom.Pages.Home;

public partial class GeneralUserHomePage : ContentPage, INotificationStatusHomePage, IFreezableView, IHomePage
{
    public Timer NotificationCheckingTimer { get; set; }
    public int NotificationCheckTimerInterval { get; set; }
    
    bool firstLoad = true;

    public GeneralUserHomePage()
	{

		InitializeComponent();
        NavigatedTo += GeneralUserHomePage_NavigatedTo;
        NotificationCheckTimerInterval = 300000;
        // Created with no due time or period, so the timer stays idle until Change in the first
        // navigation starts it.
        NotificationCheckingTimer = new(ActionOnTimerTick);
    }

    private async  void GeneralUserHomePage_NavigatedTo(object? sender, NavigatedToEventArgs e)
    {
        // Set on every navigation, before the first-load check, so returning to this page
        // registers it again even though setup is skipped.
        StaticReferences.CurrentHomePage = this;
        if(firstLoad == false)
        {
            return;
        }


        UpdateUIModulesTutorialStatus();
        UpdateUIModulesAccordingToPolicy();

        UpdateLocalNotificationStatus();
        NotificationCheckingTimer.Change(NotificationCheckTimerInterval, NotificationCheckTimerInterval);

        /////////////// -------------------  POST OPERATIONS

        firstLoad = false;
    }

    async void OrderBooksImage_Tapped(object? sender, EventArgs e)
    {
        StaticReferences.UpdateCurrentBranchInfo(null);
        (sender as CustomImageButton)!.StartAnimation();
        await Shell.Current.GoToAsync(AppShell.EcommerceModeSelectionPageRoute);
        (sender as CustomImageButton)!.StopAnimation();
        return;
    }

    async void SpellingChecker_Tapped(object? sender, EventArgs e)
    {
        await TeacherHomePage.DisplaySpellingsCheckerImage(sender);
    }
    async void ReviseTopicImage_Tapped(object? sender, EventArgs e)
    {
        // Shows the blocking overlay before this page is passed as the freezable view to the
        // revision options helper.
        FreezeUI();
        await LearningHomePage.PresentTopicRevisionOptions(sender, this);
    }
    public async void UpdateLocalNotificationStatus()
    {
        
    }

    public void ActionOnTimerTick(object? timer)
    {

        // Timer callbacks run on a thread-pool thread, so the status update is marshalled to the
        // UI thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            UpdateLocalNotificationStatus();
        });
        
    }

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

    public void UpdateUIModulesTutorialStatus()
    {
        AdministratorHomePage.UpdateTutorialStatus(mainGrid);
    }

    public void UpdateUIModulesAccordingToPolicy()
    {
        AdministratorHomePage.RemoveUnusedModules(mainGrid, targetRole:"Parent");
    }

    private async void TutorSearchImage_Tapped(object sender, EventArgs e)
    {
        await TuitionsHomePage.DisplayMarketPlacePage();
    }

    private async void OnlineSessionImage_Tapped(object sender, EventArgs e)
    {
        await TuitionsHomePage.DisplayOnlineSessionsPage();
    }

}
