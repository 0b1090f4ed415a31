using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Pickup;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.Pages.SubPages;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.Utilities.DataValidation;
using Newtonsoft.Json;
using static TalvoTec.Custom.Pages.Registration.StaffRegistrationHelper;

#if ANDROID || IOS
using TalvoTec.Platforms.Android;
#endif

namespace TalvoTec.Custom.Pages.Home;

public partial class ParentHomePage : ContentPage, INotificationStatusHomePage, IFreezableView, IHomePage
{
    public Timer NotificationCheckingTimer { get; set; }
    public int NotificationCheckTimerInterval { get; set; } = 300000;
    private bool firstLoad = true;
    public ParentHomePage()
	{
		InitializeComponent();
        // The AI assistant tile is hidden in the XAML and shown to online store managers.
        AIAssistantButton.IsVisible = StaticReferences.IsUserAnOnlineStoreManager;
        StaticReferences.OnlineStoreRoleUpdated += (isManager, _) => AIAssistantButton.IsVisible = (bool)isManager;

        NavigatedTo += ParentHomePage_NavigatedTo;
        NotificationCheckingTimer = new Timer(ActionOnTimerTick);
    }

    private async void ParentHomePage_NavigatedTo(object sender, NavigatedToEventArgs e)
    {
        StaticReferences.CurrentHomePage = this;
        if (!firstLoad) return;
        UpdateUIModulesTutorialStatus();
        UpdateUIModulesAccordingToPolicy();
        UpdateLocalNotificationStatus();
        NotificationCheckingTimer.Change(NotificationCheckTimerInterval, NotificationCheckTimerInterval);
        firstLoad = false;
    }

    private async void SchoolPickUpImage_Tapped(object sender, EventArgs e)
    {
        StaticReferences.UpdateCurrentBranchInfo(null);
		ParentSchoolPickupPage parentSchoolPickupPage = new ParentSchoolPickupPage();
		(sender as CustomImageButton).StartAnimation();
        var canLink = await parentSchoolPickupPage.PreLoadData();
        (sender as CustomImageButton).StopAnimation();
        if(canLink == false)
        {
            await DisplayAlert("Distance Alert", "You are too far from the school branch", "Ok");
            return;
        }
        await Shell.Current.Navigation.PushAsync(parentSchoolPickupPage);
    }

    private async void OrderBooksImage_Tapped(object sender, EventArgs e)
    {
        StaticReferences.UpdateCurrentBranchInfo(null);
        (sender as CustomImageButton).StartAnimation();
        await Shell.Current.GoToAsync(AppShell.EcommerceModeSelectionPageRoute);
        (sender as CustomImageButton).StopAnimation();
    }

    private async void LostAndFoundImage_Tapped(object sender, EventArgs e)
    {
        StaticReferences.UpdateCurrentBranchInfo(null);
        (sender as CustomImageButton).StartAnimation();
        LostAndFoundViewSelectionPage lostAndFoundViewSelectionPage = new LostAndFoundViewSelectionPage();
        await Shell.Current.Navigation.PushModalAsync(lostAndFoundViewSelectionPage);
        (sender as CustomImageButton).StopAnimation();
        (sender as CustomImageButton).DeIndicateNotification();
    }

    private async void StudentInfoLabel_Tapped(object sender, EventArgs e)
    {
        StaticReferences.UpdateCurrentBranchInfo(null);
        (sender as CustomImageButton).StartAnimation();
        await DisplayStudentInfoPage(-1, "", -1);
        (sender as CustomImageButton).StopAnimation();
    }
    public static async Task DisplayStudentInfoPage(int branchId, string branchName, int numBranches)
    {
        if(StaticReferences.IsCurrentRoleAnAdminRole)
        {
            var sanityModeChoice = await Shell.Current.DisplayActionSheet("Choose Mode", "Cancel", null, new string[] { "Normal Mode", "Data Sanity Check" });
            if(sanityModeChoice == "Data Sanity Check")
            {
                var errorList = await BranchSanityChecker.RunStudentDataSanity(StaticReferences.RemoteServerUrl, branchId);
                var printStr = string.Join("\n", errorList);
                var copyChoice = await Shell.Current.DisplayAlert("Student Data Validation Summary", printStr, "Copy", "Return");
                if (copyChoice)
                {
                    await Clipboard.Default.SetTextAsync(printStr);
                    await Shell.Current.DisplayAlert("Confirmation", "Report Copied! You can now paste it.", "Ok");
                }
                return;
            }
        }

        int gradeId = -1;
        string gradeName = "";
        if (StaticReferences.IsCurrentRoleAStaffRole)
        {
            var gradeDTO = await StaffRegistrationHelper.PresentGradeOptions(branchId);
            if (gradeDTO == null) return;
            gradeId = gradeDTO.ModelId;
            gradeName = gradeDTO.Name;
        }

        var studentViewModel = new StudentRegistrationViewModel(branchId, gradeId, gradeName);
        var studentInfoPage = new StudentRegistrationPage(studentViewModel);
        var canNavigate = await studentInfoPage.LoadHostPageData();
        if (canNavigate)
        {
            await Shell.Current.Navigation.PushAsync(studentInfoPage);
        }
    }
    private async void AssignmentItemsView_Tapped(object sender, EventArgs e)
    {
        StaticReferences.UpdateCurrentBranchInfo(null);
        (sender as CustomImageButton).StartAnimation();
        await DisplayAssignmentsView(sender);
        (sender as CustomImageButton).StopAnimation();
    }
    static async Task DisplayAssignmentsView(object sender)
    {
        TeacherHomePage.DisplayAssignmentPage((CustomImageButton)sender, "Parent", false);
    }

    private async void TestButton_Tapped(object sender, EventArgs e)
    {
        await AuthenticationHelper.SendOTPToDestination(new ActivityIndicator(), "03000000000");
    }

    private async void Analytics_Tapped(object sender, EventArgs e)
    {
        StaticReferences.UpdateCurrentBranchInfo(null);
        (sender as CustomImageButton).StartAnimation();
        await AdministratorHomePage.DisplayStudentAnalyticsPageForParent();
        (sender as CustomImageButton).StopAnimation();
    }

    private async void LeaveApplication_Tapped(object sender, EventArgs e)
    {
        StaticReferences.UpdateCurrentBranchInfo(null);
        (sender as CustomImageButton).StartAnimation();
        await AdministratorHomePage.DisplayLeaveApplicationsPage(-1, "", -1);
        (sender as CustomImageButton).StopAnimation();
        (sender as CustomImageButton).DeIndicateNotification();
    }

    private async void ResultMaker_Tapped(object sender, EventArgs e)
    {
        StaticReferences.UpdateCurrentBranchInfo(null);
        (sender as CustomImageButton).StartAnimation();
        await TeacherHomePage.DisplayClassResultPage(-1, null, 0);
        (sender as CustomImageButton).StopAnimation();
    }

    private async void TimeTableGenerator_Tapped(object sender, EventArgs e)
    {
        (sender as CustomImageButton).StartAnimation();
        StaticReferences.UpdateCurrentBranchInfo(null);
        var tuple = await StudentHelper.GetStudentAndTermOptionForSchoolResult(true);
        if (tuple == null)
        {
            (sender as CustomImageButton).StopAnimation();
            return;
        }
        var currentBranchId = tuple.Item3;
        var gradeJSON = JsonConvert.SerializeObject(tuple.Item2 as GradeDTO);
        await AdministratorHomePage.DisplayTimeTablePage(currentBranchId, gradeJSON, -1);
        (sender as CustomImageButton).StopAnimation();
    }

    private async void BehaviourTracker_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(TeacherHomePage.DisplayBehaviourTrackerPage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void SpellingChecker_Tapped(object sender, EventArgs e)
    {
        await TeacherHomePage.DisplaySpellingsCheckerImage(sender);
    }
    private void FeePayment_Tapped(object sender, EventArgs e)
    {
    }

    private async void ExternalAuth_Tapped(object sender, EventArgs e)
    {
        await App.CurrentPlatform.AuthenticateViaThirdParty("Google");
    }

    //Notifcation Part
    public async void UpdateLocalNotificationStatus()
    {
        await NotificationHelper.GetNotificationStatus<LostAndFound>("Parent", LostAndFoundCustomButton);
        await NotificationHelper.GetNotificationStatus<Assignment>("Parent", AssignmentsCustomButton);
        await NotificationHelper.GetNotificationStatus<LeaveApplication>("Parent", LeaveApplicationCustomButton);
        return;
    }
    public void ActionOnTimerTick(object timer)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            UpdateLocalNotificationStatus();
            return;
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

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
    }

    public void UpdateUIModulesTutorialStatus()
    {
        AdministratorHomePage.UpdateTutorialStatus(mainGrid);
    }

    public void UpdateUIModulesAccordingToPolicy()
    {
        AdministratorHomePage.RemoveUnusedModules(mainGrid, "Parent");
    }
}
