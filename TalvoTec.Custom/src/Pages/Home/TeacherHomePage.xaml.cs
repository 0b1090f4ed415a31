/*
 * Drives the teacher home screen, where tapping a module tile either opens a page directly or
 * passes a display method to StaffRegistrationHelper.GetStaffBranchList. That method takes a
 * branch id, branch name and branch count, prompts with action sheets, and pushes a preloaded page
 * onto the Shell navigation stack. Most display methods are public static, and other home pages
 * such as AdministratorHomePage and ParentHomePage supply some of them too. Attendance state lives
 * in static fields that DisplayAttendancePage resets and the location and marking methods share.
 * The first navigation applies tutorial and policy settings, refreshes tile notifications and
 * starts a repeating refresh timer.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.Pages.AI;
using TalvoTec.Custom.Pages.Pickup;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.Pages.Registration.BehaviourTracking;
using TalvoTec.Custom.Pages.Registration.Safeguarding;
using TalvoTec.Custom.Pages.SubPages;
using TalvoTec.Custom.Pages.SubViews.SubjectResults;
using TalvoTec.Custom.ViewModels.Attendance;
using TalvoTec.Custom.ViewModels.BehaviourTracking;
using TalvoTec.Custom.ViewModels.ClassTest;
using TalvoTec.Custom.ViewModels.Safeguarding;
using TalvoTec.Custom.ViewModels.SubjectResult;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Result;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult;
using ModelsSharedProject.DataModels.ViewModels;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;

namespace TalvoTec.Custom.Pages.Home;

public partial class TeacherHomePage : ContentPage, INotificationStatusHomePage, IFreezableView, IHomePage
{
    /// <summary>
    /// Static, so this attendance state is shared by every instance and by the static display
    /// methods; DisplayAttendancePage resets all three fields before each attendance flow.
    /// </summary>
    private static int? currentBranchId = null;
    /// <summary>
    /// Outcome of the location check: null means no result yet, true passes and false makes
    /// MarkAttendance refuse with a distance alert.
    /// </summary>
    private static bool? currentLocationResult = null;
    /// <summary>
    /// Set to true when the location check could not get a result, so the polling loop in
    /// MarkAttendance stops waiting early.
    /// </summary>
    private static bool? gpsDisabled = false;
    public Timer NotificationCheckingTimer { get; set; }
    private bool firstLoad = true;
    /// <summary>
    /// 5 × 60 × Constants.MillisecondScale, passed to Timer.Change as both the first delay and the
    /// repeat period in milliseconds.
    /// </summary>
    public int NotificationCheckTimerInterval { get; set; } = (5 * 60 * Constants.MillisecondScale);

    public TeacherHomePage()
	{
		InitializeComponent();
        // The AI assistant tile is hidden in the XAML and shown to online store managers.
        AIAssistantButton.IsVisible = StaticReferences.IsUserAnOnlineStoreManager;
        // Keeps the AI tile's visibility in step with later role updates, not only the value read
        // at construction.
        StaticReferences.OnlineStoreRoleUpdated += (isManager, _) => AIAssistantButton.IsVisible = (bool)isManager;
        NavigatedTo += TeacherHomePage_NavigatedTo;
        // A System.Threading.Timer built with only a callback does not fire until Change is
        // called, which happens on the first navigation.
        NotificationCheckingTimer = new Timer(ActionOnTimerTick);
    }


    /// <summary>
    /// Runs on every navigation to the page; only the first run applies module settings, checks
    /// notifications and starts the timer.
    /// </summary>
    private void TeacherHomePage_NavigatedTo(object sender, NavigatedToEventArgs e)
    {
        // Recorded on every visit, before the first-load check, so the static reference points at
        // this page even on return trips.
        StaticReferences.CurrentHomePage = this;
        if (!firstLoad)
        {
            return;
        }
        UpdateUIModulesTutorialStatus();
        UpdateUIModulesAccordingToPolicy();
        UpdateLocalNotificationStatus();
        // Starting the timer here rather than in the constructor keeps ticks from arriving before
        // the page's tiles have been configured.
        NotificationCheckingTimer.Change(NotificationCheckTimerInterval, NotificationCheckTimerInterval);
        // Cleared only after setup, so every later NavigatedTo returns right after updating
        // CurrentHomePage.
        firstLoad = false;
    }

    private async void SchoolPickUpImage_Tapped(object sender, EventArgs e)
    {
        StaticReferences.UpdateCurrentBranchInfo(null);
        (sender as CustomImageButton).StartAnimation();

        // The tile keeps animating for the whole preload and push, then stops.
        await DisplayTeacherSchoolPickupPage();

        (sender as CustomImageButton).StopAnimation();  
    }
    public static async Task DisplayTeacherSchoolPickupPage()
    {
        var teacherSchoolPickupPage = new TeacherSchoolPickupPage();
        // Data is loaded before the push so the page already has its content when it appears.
        await teacherSchoolPickupPage.PreLoadData();
        await Shell.Current.Navigation.PushAsync(teacherSchoolPickupPage);
    }

    private async void TeacherInfoLabel_Tapped(object sender, EventArgs e)
    {
        // The helper receives the display method as a callback together with the current role and
        // the tapped tile.
        await StaffRegistrationHelper.GetStaffBranchList(DisplayTeacherClassAndSubjectInfoPage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }
    private async Task DisplayTeacherClassAndSubjectInfoPage(int branchId, string branchName, int numBranches)
    {
        // Builds the grades page for the active model id in the chosen branch, with a fixed role
        // string and title; a null result means there is nothing to show and no page is pushed.
        var page = await StaffRegistrationHelper.GetStaffGradesPage(StaticReferences.ActiveModelId, branchId, "Teacher", "Your Class/Subject Info");
        if (page is not null)
        {
            await Shell.Current.Navigation.PushAsync(page);
        }
    }
    private async void Button_Clicked2(object sender, EventArgs e)
    {
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
    }

    private void AssignmentItemsView_Tapped(object sender, EventArgs e)
    {
        DisplayAssignmentPage(sender, AuthorizedAppRoles.Teacher, isStaffOnly: true);
    }

    /// <summary>
    /// Shared by staff and parent home pages: staff pick a grade from the branch, while parents
    /// pick a child and use that child's grade. The discard means the caller does not wait for the
    /// flow to finish.
    /// </summary>
    public static void DisplayAssignmentPage(object sender, string role, bool isStaffOnly)
    {
        _ = StaffRegistrationHelper.GetStaffBranchList(async (branchId, branchName, numBranches) =>
        {
            int? targetGradeId = null;
            if (isStaffOnly)
            {
                // A cancelled grade choice yields null through the null-conditional, which the
                // check below handles.
                var targetGradeDTO = await StaffRegistrationHelper.PresentGradeOptions(branchId);
                targetGradeId = targetGradeDTO?.ModelId;
            }
            else
            {
                var selectedStudent = await Helpers.StudentHelper.PresentStudentOptionsForParent();
                if (selectedStudent is not null)
                {
                    targetGradeId = selectedStudent.GradeId;
                }
            }

            if (targetGradeId is null)
            {
                // With no grade chosen, the flow pops the current page off the stack and stops
                // without building the assignment page.
                await Shell.Current.Navigation.PopAsync();
                return;
            }

            var assignmentRegistrationPage = new AssignmentRegistrationAndInfoPage(isStaffOnly: isStaffOnly, staffRole: role, gradeId: targetGradeId, branchId: branchId, assignmentModuleImageButton: (CustomImageButton)sender);

            (sender as CustomImageButton).StartAnimation();

            // The tile animates only while the assignment data loads; it stops before the push.
            await assignmentRegistrationPage.PreLoadData();

            (sender as CustomImageButton).StopAnimation();
            await Shell.Current.Navigation.PushAsync(assignmentRegistrationPage);

            (sender as CustomImageButton).DeIndicateNotification();
        }, StaticReferences.CurrentRole, sender as CustomImageButton);
    }
    private async void Announcement_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayNotificationPage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }
    private async Task DisplayNotificationPage(int branchId, string branchName, int numBranches)
    {
        NotificationSendPage NotificationSendPage = new NotificationSendPage(branchId, branchName, numBranches);
        await Shell.Current.Navigation.PushAsync(NotificationSendPage);
    }
    private async void LostAndFoundImage_Tapped(object sender, EventArgs e)
    {
        StaticReferences.UpdateCurrentBranchInfo(null);
        (sender as CustomImageButton).StartAnimation();

        LostAndFoundViewSelectionPage viewSelectionPage = new LostAndFoundViewSelectionPage();
        // Opened modally, unlike the other modules, which push onto the navigation stack.
        await Shell.Current.Navigation.PushModalAsync(viewSelectionPage);

        (sender as CustomImageButton).StopAnimation();
        (sender as CustomImageButton).DeIndicateNotification();
    }
    private async void LeaveApplication_Tapped(object sender, EventArgs e)
    {
        (sender as CustomImageButton).DeIndicateNotification();
        await StaffRegistrationHelper.GetStaffBranchList(AdministratorHomePage.DisplayLeaveApplicationsPage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }


    private async void ClassTests_Tapped(object sender, EventArgs e)
    {
        // The indicator is cleared after the branch flow completes, whatever the user picked.
        await StaffRegistrationHelper.GetStaffBranchList(DisplayClassTestPage, StaticReferences.CurrentRole, (CustomImageButton)sender);
        (sender as CustomImageButton).DeIndicateNotification();
    }

    private async void ResultMaker_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayClassResultPage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void Attendance_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayAttendancePage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void Analytics_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(AdministratorHomePage.DisplayAnalyticsPage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void StudentInfoLabel_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(ParentHomePage.DisplayStudentInfoPage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }
    private async void TimeTableGenerator_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(AdministratorHomePage.DisplayTimeTablePage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void SpellingChecker_Tapped(object sender, EventArgs e)
    {
        await DisplaySpellingsCheckerImage(sender);
    }

    private async void BehaviourTracker_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayBehaviourTrackerPage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void SafeguardingDSL_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplaySafeguardingPage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }
    /// <summary>
    /// Fetches the branch's safeguarding notes into the view model before the page is built, so the
    /// page opens with them already loaded.
    /// </summary>
    public static async Task DisplaySafeguardingPage(int branchId, string branchName, int numBranches)
    {
        SafeguardingNoteRegistrationViewModel safeguardingNoteRegistrationViewModel = new SafeguardingNoteRegistrationViewModel(branchId);
        await safeguardingNoteRegistrationViewModel.FetchSafeguardingNotes();

        SafeguardingNoteRegistrationAndInfoPage safeguardingNoteRegistrationAndInfoPage = new SafeguardingNoteRegistrationAndInfoPage(safeguardingNoteRegistrationViewModel);
        await Shell.Current.Navigation.PushAsync(safeguardingNoteRegistrationAndInfoPage);
    }

    public static async Task DisplayBehaviourTrackerPage(int branchId, string branchName, int numBranches)
    {
        BehaviourIncidentRegistrationViewModel behaviourIncidentRegistrationViewModel = new BehaviourIncidentRegistrationViewModel(branchId);
        // Same pattern as safeguarding: the view model loads its data first, then the page is
        // built from it and pushed.
        await behaviourIncidentRegistrationViewModel.FetchBehavoiourTrackingData();
        BehaviourIncidentRegistrationAndInfoPage behaviourIncidentRegistrationAndInfoPage = new BehaviourIncidentRegistrationAndInfoPage(behaviourIncidentRegistrationViewModel);
        await Shell.Current.Navigation.PushAsync(behaviourIncidentRegistrationAndInfoPage);
    }

    /// <summary>
    /// Only online store managers get past the first check. The modes offered depend on role,
    /// checked in order admin, staff, student, so a role matching several checks gets the admin
    /// list. Roles matching none return silently.
    /// </summary>
    public static async Task DisplaySpellingsCheckerImage(object sender)
    {
        if (!StaticReferences.IsUserAnOnlineStoreManager)
        {
            await Shell.Current.DisplayAlert("Unavailable", "This module is under development right now", "Ok");
            return;
        }
        string SpellingsAndGrammarMode = "Detect Spelling + Grammar errors";
        string ExamAnalysisMode = "Analyzer an Exam Solution";
        string RevisionMode = "Generate Questions for Revision";
        string AcademicWriting = "Guidance on Academic Writing";
        string StudentGuidanceMode = "Guide a Student";
        string TestCreationMode = "Generate Questions from Text";
        List<string> TargetOptions = null;

        if (StaticReferences.IsCurrentRoleAnAdminRole)
        {
            // An admin sees all six modes; staff get three, and students get the other three.
            TargetOptions = [SpellingsAndGrammarMode, ExamAnalysisMode, RevisionMode, AcademicWriting, StudentGuidanceMode, TestCreationMode];
        }
        else if (StaticReferences.IsCurrentRoleAStaffRole)
        {
            TargetOptions = [SpellingsAndGrammarMode, ExamAnalysisMode, TestCreationMode];
        }
        else if (StaticReferences.IsCurrentRoleAStudentRole)
        {
            TargetOptions = [RevisionMode, AcademicWriting, StudentGuidanceMode];
        }
        else
        {
            return;
        }

        // The spread turns the list into the params array the action sheet needs; dismissing the
        // sheet yields null, which is handled like Cancel.
        string res = await Shell.Current.DisplayActionSheet("Choose Mode", "Cancel", null, [.. TargetOptions]);
        if (res is null or "Cancel")
        {
            return;
        }

        StaticReferences.UpdateCurrentBranchInfo(null);
        (sender as CustomImageButton).StartAnimation();
        Page targetPage = null;

        if (res == SpellingsAndGrammarMode)
        {
            targetPage = new SpellingsAndGrammarPage();
        }
        else if (res == ExamAnalysisMode)
        {
            targetPage = new ExamCheckerPage();
        }
        else if (res == StudentGuidanceMode)
        {
            targetPage = new ExerciseAssistantPage();
        }
        else if (res == RevisionMode || res == TestCreationMode)
        {
            List<string> TargetResultTypes = ["QnA", "MCQs", "Fill in the Blanks"];
            string res2 = await Shell.Current.DisplayActionSheet("Choose Type", "Cancel", null, [.. TargetResultTypes]);
            if (res2 is null or "Cancel")
            {
                return;
            }
            if (res == RevisionMode)
            {
                targetPage = new RevisionAssistantPage(res2);
            }
            else if(res == TestCreationMode)
            {
                targetPage = new TestCreationPage(res2);
            }
        }
        else if (res != AcademicWriting)
        {
            return;
        }
        if (targetPage is not null)
        {
            await Shell.Current.Navigation.PushAsync(targetPage);
        }


        (sender as CustomImageButton).StopAnimation();
    }

    /// <summary>
    /// Async void and fire-and-forget: the result lands in the static currentLocationResult, which
    /// MarkAttendance polls. If the proximity request returns no object, neither static field
    /// changes and the poller waits out its full loop.
    /// </summary>
    private static async void FetchLocationInformationInBG()
    {
        // The branch endpoint returns three doubles, which are passed unchanged, in order, to
        // LocationHelper.ValidateDistance.
        var response = await StaticReferences.HttpCommsObject.GetEntity<Tuple<double, double, double>>("Schools/GetBranchProximityInfo/" + currentBranchId,
            StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        if (response.Object is null)
        {
            return;
        }

        currentLocationResult = await LocationHelper.ValidateDistance(response.Object.Item1, response.Object.Item2, response.Object.Item3, 
            GeolocationAccuracy.Best);
         
        // A null from the distance check means no location was obtained; setting gpsDisabled lets
        // MarkAttendance stop polling immediately.
        if (!currentLocationResult.HasValue)
        {
            await Shell.Current.DisplayAlert("GPS Issue", "Could not access Location.Please ensure GPS is turned on", "Ok");
            gpsDisabled = true; 
        }
    }

    /// <summary>
    /// If no location result exists yet, polls for one, sleeping MillisecondScale/10 ms for up to
    /// 150 rounds, about 15 × MillisecondScale ms in all. It returns silently if GPS was flagged
    /// disabled, and only a true result reaches the Entry/Exit prompt and the POST.
    /// </summary>
    private static async Task MarkAttendance()
    {
        if (!currentLocationResult.HasValue)
        {
            for(var Idx = 0; !currentLocationResult.HasValue && Idx < 150; Idx++)
            {
                if (gpsDisabled.GetValueOrDefault())
                {
                    return;
                }
                await Task.Delay(Constants.MillisecondScale/10);
            }
            // Still null after the wait counts as failure, the same as a false distance result.
            if (!currentLocationResult.HasValue || !currentLocationResult.Value)
            {
                await Shell.Current.DisplayAlert("Distance Error", "Attendance could not be registered because you are too far from school.", "Ok");
                return;
            }
        }
        else
        {
            if (!currentLocationResult.Value)
            {
                await Shell.Current.DisplayAlert("Distance Error", "Attendance could not be registered because you are too far from school.", "Ok");
                return;
            }
        }
        // Entry and Exit are offered by their enum names, so comparing the answer to
        // Exit.ToString() maps the text back to the enum.
        string res = await App.Current.MainPage.DisplayActionSheet("Choose Attendance Type", "Cancel", null, AttendanceType.Entry.ToString(), AttendanceType.Exit.ToString());
        if (res is null or "Cancel")
        {
            return;
        }
        // Entry is the default; only an exact Exit match changes it, and Cancel or dismissal
        // already returned.
        AttendanceType selection = AttendanceType.Entry;
        if (res == AttendanceType.Exit.ToString())
        {
            selection = AttendanceType.Exit;
        }
        // Posts the chosen type to the current branch's staff attendance endpoint; only success
        // shows an alert, and a failed status code shows nothing here.
        if ((await StaticReferences.HttpCommsObject.PostEntity(selection, "Attendances/PostNewStaffAttendance/" + currentBranchId,
            StaticReferences.DataBase.MainUserInfoAccount.JWTToken)).IsSuccessStatusCode)
        {
            await App.Current.MainPage.DisplayAlert("Success", "Attendance Marked Successfully", "Ok");
        }
    }

    /// <summary>
    /// Mode 0 cancels, mode 1 is the registration flow and any other value is the monthly summary
    /// flow. Staff roles get extra choices, and every path not handled inside the staff block falls
    /// through to the grade picker for student attendance.
    /// </summary>
    public static async Task DisplayAttendancePage(int branchId, string branchName, int numBranches)
    {
        // Resets the shared static state so a previous attendance run's branch or location result
        // cannot carry over.
        currentBranchId = branchId;
        currentLocationResult = null;
        gpsDisabled = null;
        int mode = await StaffRegistrationHelper.PresentNormalModeVsAnalyticsModeOptions();
        if (mode == 0)
        {
            return;
        }
        if (StaticReferences.IsCurrentRoleAStaffRole)
        {
            if (mode == 1)
            {
                // "Student Attendance" has no branch of its own below; choosing it falls through
                // to the grade picker.
                List<string> targetOptions = ["Student Attendance"];
                if (StaticReferences.IsCurrentRoleAnAdminRole)
                {
                    targetOptions.Add("Staff Attendance");
                }
                string res = await App.Current.MainPage.DisplayActionSheet("Choose Mode", "Cancel", null, targetOptions.ToArray());
                if (res is null or "Cancel")
                {
                    return;
                }
                else if(res == "Self-Attendance")
                {
                    if (StaticReferences.CurrentBranchAppPolicies[currentBranchId.Value].UseQRScanForStaffAttendance)
                    {
                        if (StaticReferences.CurrentBranchAppPolicies[currentBranchId.Value].UseGPSCheckForStaffAttendance)
                        {
                            FetchLocationInformationInBG();
                        }
                        else
                        {
                            //QR scan is enabled and GPS check is NOT enabled.
                            //In any case only users inside school can see a QR code and pass it on to their mobile app.
                            //So we can safely assume that true is the appropriate answer for distance validation.
                            currentLocationResult = true;
                        }
                    }
                    else
                    {
                        //No sanity checks required. Directly mark attendance.
                        //In this case, we know that the App policy is to disallow, when it comes to GPS location distance checks.
                        currentLocationResult = true;
                        gpsDisabled = false;
                        await MarkAttendance();
                    }
                    return;
                }
                else if(res == "Staff Attendance")
                {
                    // Staff attendance is branch-wide, so the branch name and id are wrapped in a
                    // GradeDTO for the view model.
                    var staffAttendanceViewModel = new StaffAttendanceRegistrationViewModel(branchId) { GradeDTO = new GradeDTO() { Name = branchName, ModelId = branchId }};
                    var attendancePage1 = new StaffAttendanceRegistrationAndInfoPage(staffAttendanceViewModel);
                    // The page is pushed only if its data loaded, which LoadHostPageData reports
                    // as a bool.
                    bool res2 = await attendancePage1.LoadHostPageData();
                    if (res2)
                    {
                        await Shell.Current.Navigation.PushAsync(attendancePage1);
                    }
                    return;
                }
            }
            else
            {
                // Non-admin staff in summary mode skip this prompt and go straight to the student
                // grade picker.
                if (StaticReferences.IsCurrentRoleAnAdminRole)
                {
                    var targetOptions = new List<string>
                    {
                        "Student Monthly Summary",
                        "Staff Monthly Summary"
                    };
                    string res = await App.Current.MainPage.DisplayActionSheet("Choose Summary Type", "Cancel", null, targetOptions.ToArray());
                    if (res is null or "Cancel")
                    {
                        return;
                    }
                    else if (res == "Staff Monthly Summary")
                    {
                        // For staff summaries the branch id goes in the GradeDTO's ModelId, so the
                        // shared summary method's URLs carry the branch id.
                        var branchGradeDTO = new GradeDTO { ModelId = currentBranchId.Value };
                        await GetMonthlyAttendanceSummary(branchGradeDTO, "Analytics/GetStaffAttendanceRangeForGrade", "Analytics/GetStaffAttendancesForBranch", true);
                        return;
                    }
                }                
            }
        }
        var targetGradeDTO = await StaffRegistrationHelper.PresentGradeOptions(branchId);
        if (targetGradeDTO is null)
        {
            return;
        }
        // Non-staff roles reach here directly after choosing a mode, so they also get the student
        // registration or summary flows.
        if (mode == 1)
        {
            var attendanceRegistrationViewModel = new AttendanceRegistrationViewModel() { GradeDTO = targetGradeDTO };
            var attendancePage = new AttendanceRegistrationAndInfoPage(attendanceRegistrationViewModel);
            bool res = await attendancePage.LoadHostPageData();
            if (res)
            {
                await Shell.Current.Navigation.PushAsync(attendancePage);
            }
        }
        else
        {
            await GetMonthlyAttendanceSummary(targetGradeDTO, "Analytics/GetAttendanceRangeForGrade", "Analytics/GetStudentsAttendancesForGrade", false);
        }

    }
    /// <summary>
    /// Two requests: the first gets the dates that have records and offers them as month labels;
    /// the second fetches the chosen month's analytics. The grade or branch id, month and year are
    /// joined into the second URL.
    /// </summary>
    private static async Task GetMonthlyAttendanceSummary(GradeDTO targetGradeDTO, string dateRangeEndPoint, string attendancesEndPoint, bool isStaffAttendance)
    {
        int targetGradeId = targetGradeDTO.ModelId;
        // Staff summaries are branch-wide, so only student summaries add the grade name on a new
        // line in the title.
        string gradeName = (isStaffAttendance)? "": ("\n" + targetGradeDTO.Name);
        var res = await StaticReferences.HttpCommsObject.GetEntity<List<DateTime>>(dateRangeEndPoint + "/" + targetGradeId,
                        StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        // A null object ends the flow with no message here, while an empty list gets an explicit
        // "No Records" alert.
        if (res.Object is null)
        {
            return;
        }
        if (res.Object.Count == 0)
        {
            await Shell.Current.DisplayAlert("No Records", "There are no attendance records for the selected Grade", "Ok");
            return;
        }

        // Each returned date must format to a distinct month label, because ToDictionary throws on
        // duplicate keys; the map turns the chosen label back into its date.
        var dtDictionary = res.Object.ToDictionary(d => d.ToString(StaffRegistrationHelper.MonthFormat), d => d);
        string monthAndYear = await App.Current.MainPage.DisplayActionSheet("Choose Month", "Cancel", null, dtDictionary.Keys.ToArray());
        if (monthAndYear is null or "Cancel")
        {
            return;
        }

        var targetDate = dtDictionary[monthAndYear];

        // For example, a chosen date with Month 3 adds "/3/" and then its Year after the id.
        var res2 = await StaticReferences.HttpCommsObject.GetEntity<AttendanceMonthlyAnalyticsDto>(attendancesEndPoint + "/" + targetGradeId + "/" + targetDate.Month + "/" + targetDate.Year,
            StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        if (res2.Object is not null)
        {
            await AdministratorHomePage.PresentStudentMonthlyAttendanceForTargetGrade(res2.Object, "Attendance - " + monthAndYear + gradeName, isStaffAttendance);
        }
    }

    /// <summary>
    /// Staff choose between class and subject results, and other roles always get class results.
    /// Class results also need a ClassResultType. The grade, term, student and branch then come
    /// from the staff or the student helper, followed by a result category and, for "Monthly", a
    /// month. Subject results open a registration page; class results are fetched and shown
    /// read-only.
    /// </summary>
    public static async Task DisplayClassResultPage(int _branchId, string branchName, int numBranches)
    {
        var branchId = _branchId;
        int? studentId = null;
        string targetUser = "";
        string? resultType = null;

        if (StaticReferences.IsCurrentRoleAStaffRole)
        {
            resultType = await Shell.Current.DisplayActionSheet("Choose Option", "Cancel", null, "Class Results", "Subject Results");
            if (resultType is null or "Cancel")
            {
                return;
            }
        }
        else
        {
            resultType = "Class Results";
        }

        // Stays null for subject results; a cancelled enum choice returns at once, so class
        // results always carry a type past this point.
        System.Enum resultTypeOptions = null;
        if (resultType == "Class Results")
        {
            resultTypeOptions  = await StaffRegistrationHelper.PresentEnumTypeOptions(typeof(ClassResultType), "Result Type");
            if (resultTypeOptions is null)
            {
                return;
            }
        }

        int targetGradeId = -1;
        SchoolTermNumber? termChoiceEnum = null;
        ModelViewHostPage resultPage = null;
        bool res2 = false;
        string classResultTitle = "";
        GradeDTO targetGradeDTO;
        if (!StaticReferences.IsCurrentRoleAStaffRole)
        {
            Tuple<SchoolTermNumber?, GradeDTO, int, int, string> termAndGradeTuple = null;

            // Only an Individual result asks for a term as well; other class result types request
            // just the student choice.
            if (resultTypeOptions is null || ((ClassResultType)resultTypeOptions) == ClassResultType.Individual)
            {
                termAndGradeTuple = await StudentHelper.GetStudentAndTermOptionForSchoolResult(returnStudentOptionsOnly: false);
            }
            else
            {
                termAndGradeTuple = await StudentHelper.GetStudentAndTermOptionForSchoolResult(returnStudentOptionsOnly: true);
            }
            if (termAndGradeTuple is null)
            {
                return;
            }
            termChoiceEnum = termAndGradeTuple.Item1;
            targetGradeDTO = termAndGradeTuple.Item2;
            // For non-staff roles, the helper's tuple replaces the branch id supplied by the
            // branch callback.
            branchId = termAndGradeTuple.Item3;
            studentId = termAndGradeTuple.Item4;
            targetUser = termAndGradeTuple.Item5;
            targetGradeId = termAndGradeTuple.Item2.ModelId;
            // A missing student, or a zero branch or grade id, ends the flow without a message.
            if (!studentId.HasValue || branchId == 0 || targetGradeId == 0)
            {
                return;
            }
            // Class results are titled with the student's name for non-staff users and with the
            // grade name for staff.
            if (resultTypeOptions is not null)
            {
                classResultTitle = targetUser;
            }
        }
        else
        {
            // Subject results also take this path, because their resultTypeOptions is null; they
            // need both a term and a grade.
            if (resultTypeOptions is null || ((ClassResultType)resultTypeOptions) == ClassResultType.Individual)
            {
                Tuple<SchoolTermNumber?, GradeDTO> termAndGradeTuple = null;
                termAndGradeTuple = await StaffRegistrationHelper.GetTermAndGradeOptionForSchoolResult(branchId, 0);
                if (termAndGradeTuple is null)
                {
                    return;
                }
                termChoiceEnum = termAndGradeTuple.Item1;
                targetGradeDTO = termAndGradeTuple.Item2;
            }
            else
            {
                // Non-individual class results for staff need only a grade, so termChoiceEnum
                // stays null here.
                targetGradeDTO = await StaffRegistrationHelper.PresentGradeOptions(branchId);
                if (targetGradeDTO is null)
                {
                    return;
                }
            }
            targetGradeId = targetGradeDTO.ModelId;
            if (resultTypeOptions is not null)
            {
                classResultTitle = targetGradeDTO.Name;
            }
        }

        StaticReferences.UpdateCurrentBranchInfo(branchId);

        ResultCategoryDto resultCategory = null;
        Tuple<int, string> monthChoice = null;

        // Since && binds tighter than ||, this reads (an Individual class result) or (subject
        // results); only those need a result category and possibly a month.
        if (resultTypeOptions is not null && ((ClassResultType)resultTypeOptions) == ClassResultType.Individual || resultType == "Subject Results")
        {
            resultCategory = await StaffRegistrationHelper.PresentResultCategoryOptions(targetGradeId);
            if (resultCategory is null)
            {
                return;
            }
            // Only a category named exactly "Monthly" triggers the month choice, whose Item1 is an
            // index and Item2 a label.
            if (resultCategory.Name == "Monthly")
            {
                monthChoice = await StaffRegistrationHelper.PresentMonthlyOptions();
                if (monthChoice is null)
                {
                    return;
                }
            }
        }

        if (resultType == "Subject Results")
        {
            // studentId is null for staff and set for non-staff users, so the view model gets the
            // student filter only in the latter case.
            var subjectResultRegistrationViewModel = new SubjectResultRegistrationViewModel(termChoiceEnum, branchId, targetGradeId, studentId, resultCategory.ModelId, monthChoice);
            resultPage = new SubjectResultRegistrationAndInfoPage(targetGradeId, targetGradeDTO.Name, termChoiceEnum, resultCategory, monthChoice?.Item2, subjectResultRegistrationViewModel);
            // Only loaded here; the push happens at the end of the method, once the class-result
            // branches are skipped.
            res2 = await resultPage.LoadHostPageData();
        }
        else
        {
            // The cast holds because this branch is reached only for class results, whose type
            // choice returned early when cancelled.
            if (((ClassResultType)resultTypeOptions) == ClassResultType.Individual)
            {
                // -1 goes into the URL when no month was chosen; for example, category 4 with no
                // month ends the path with "/4/-1".
                var monthIdx = monthChoice is null ? -1 : monthChoice.Item1;
                var res = await StaticReferences.HttpCommsObject.GetEntity<List<SubjectResultDetailDTO>>("ClassResults/GetClassResultByResultCategory/" + termChoiceEnum.ToString() + "/" + targetGradeId + "/" + StaticReferences.CurrentRole + "/"
                    + resultCategory.ModelId + "/" + monthIdx, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
                if (res.Object is not null)
                {
                    var subjectResults = res.Object;
                    // A branch id of -1 is looked up from the grade; if the lookup also gives -1,
                    // the user sees an alert and nothing is shown.
                    if (branchId == -1)
                    {
                        branchId = await AuthenticationHelper.GetBranchIdFromUsage(targetGradeId, QueryUsageContext.Grade);
                        if (branchId == -1)
                        {
                            await Shell.Current.DisplayAlert("System Error", "Please try again later.", "Ok");
                            return;
                        }
                    }
                    await SubjectResultViewReadOnly.ShowClassResult(termChoiceEnum, classResultTitle, subjectResults, GradeMap.SetGradeMapping(targetGradeDTO.GradeMaps), resultCategory.Name, monthChoice?.Item2, studentId);
                }
                else
                {
                    await Shell.Current.DisplayAlert("Result Unavailable", "Result has not been compiled yet.", "Ok");
                }
            }
            else
            {
                // Non-individual class results use the final-result endpoint, keyed only by grade
                // and role, with no term, category or month.
                var res = await StaticReferences.HttpCommsObject.GetEntity<List<SubjectResultDetailDTO>>("ClassResults/GetFinalResultByResultCategory/" + targetGradeDTO.ModelId + "/" + StaticReferences.CurrentRole,
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
                if (res.Object is not null)
                {
                    var subjectResults = res.Object;
                    SubjectResultViewReadOnly.ShowFinalClassResult(classResultTitle, subjectResults, GradeMap.SetGradeMapping(targetGradeDTO.GradeMaps), studentId);
                }
                else
                {
                    await Shell.Current.DisplayAlert("Result Unavailable", "Result has not been compiled yet.", "Ok");
                }
            }
        }
        // res2 stays false on every class-result path, so only a loaded subject results page is
        // pushed here.
        if (res2 && resultPage is not null)
        {
            await Shell.Current.Navigation.PushAsync(resultPage);
        }
    }

    /// <summary>
    /// Picks term and grade, then a subject taught in that grade and term, copies all of these plus
    /// the branch into a new view model, and pushes the class test page once its data loads.
    /// Cancelling either choice ends the flow.
    /// </summary>
    public static async Task DisplayClassTestPage(int branchId, string branchName, int numBranches)
    {
        var termGradeTuple = await StaffRegistrationHelper.GetTermAndGradeOptionForSchoolResult(branchId, 0);
        if (termGradeTuple is null)
        {
            return;
        }

        var subjectNameAndId = await StaffRegistrationHelper.PresentSubjectOptionsForTermResult(termGradeTuple.Item2.ModelId, termGradeTuple.Item1, 0);
        if (subjectNameAndId is null)
        {
            return;
        }

        var testRegViewModel = new ClassTestRegistrationViewModel();

        testRegViewModel.BranchId = branchId;
        testRegViewModel.SubjectId = subjectNameAndId.ModelId;
        testRegViewModel.SubjectName = subjectNameAndId.Name;
        testRegViewModel.GradeId = termGradeTuple.Item2.ModelId;
        testRegViewModel.GradeName = termGradeTuple.Item2.Name;
        testRegViewModel.SchoolTerm = termGradeTuple.Item1;
        
        var registrationAndInfoPage = new ClassTestRegistrationAndInfoPage(testRegViewModel);

        var res = await registrationAndInfoPage.LoadHostPageData();
        if (res)
        {
            await Shell.Current.Navigation.PushAsync(registrationAndInfoPage);
        }
    }

    /// <summary>
    /// Async void, called on first navigation and on each timer tick; the three checks run one
    /// after another, each updating its own tile's notification state for the Teacher role.
    /// </summary>
    public async void UpdateLocalNotificationStatus()
    {
        await NotificationHelper.GetNotificationStatus<LostAndFound>(AuthorizedAppRoles.Teacher, LostAndFoundCustomButton);
        await NotificationHelper.GetNotificationStatus<Assignment>(AuthorizedAppRoles.Teacher, AssignmentsCustomButton);
        await NotificationHelper.GetNotificationStatus<LeaveApplication>(AuthorizedAppRoles.Teacher, LeaveApplicationCustomButton);
    }

    /// <summary>
    /// Timer callbacks run on a thread-pool thread, so the refresh is sent to the main thread
    /// because it changes the tile buttons.
    /// </summary>
    public void ActionOnTimerTick(object? timer)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            UpdateLocalNotificationStatus();
        });
    }

    /// <summary>
    /// Shows the blocking layout and runs the activity indicator; UnFreezeUI undoes both, so calls
    /// should be paired.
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

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
    }
    
    public void UpdateUIModulesTutorialStatus()
    {
        // The tutorial state is applied by the administrator page's shared routine to this page's
        // main grid.
        AdministratorHomePage.UpdateTutorialStatus(mainGrid);
    }
    
    public void UpdateUIModulesAccordingToPolicy()
    {
        // Hides modules in the main grid according to the Teacher role, using the same routine as
        // the administrator page.
        AdministratorHomePage.RemoveUnusedModules(mainGrid, AuthorizedAppRoles.Teacher);
    }
}
