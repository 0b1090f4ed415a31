/*
 * Drives the administrator's home screen. The screen is a grid of CustomImageButton tiles whose
 * tap handlers open module pages, mostly by handing a (branchId, branchName, numBranches) display
 * method to StaffRegistrationHelper.GetStaffBranchList. On the first navigation the page does four
 * things: it sets tutorial links from a server list, removes tiles that every matching branch
 * policy marks unused, re-packs the remaining tiles three per row, and reads notification state.
 * It then starts a timer that rereads notification state on the main thread. Static methods here
 * run the timetable, leave application and analytics flows through action sheets and HTTP calls
 * that carry the stored JWT, and other home pages can call the public ones.
 */
using System.ComponentModel;
using System.Linq;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Analytics;
using ModelsSharedProject.DataModels.Interfaces;
using ClientLibrariesNET;
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.Pages.Pickup;
using TalvoTec.Custom.Pages.Pickup.TestCases;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.Pages.SubPages;
using TalvoTec.Custom.Pages.SubPages.TimeTable;
using TalvoTec.Custom.ViewModels.Analytics;
using TalvoTec.Custom.ViewModels.Attendance;
using TalvoTec.Custom.ViewModels.LeaveApplication;
using TalvoTec.Custom.ViewModels.TimeTable;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.Pages.Home;

public partial class AdministratorHomePage : ContentPage, INotificationStatusHomePage, IFreezableView, IHomePage
{
    /// <summary>
    /// Created in the constructor without a due time, so it does not fire until the first
    /// navigation calls Change; each tick runs ActionOnTimerTick on a pool thread.
    /// </summary>
    public Timer NotificationCheckingTimer { get; set; }
    /// <summary>
    /// Milliseconds, used as both the due time and the period in Timer.Change, so 300000 gives a
    /// first recheck five minutes after the first navigation and one every five minutes after that.
    /// </summary>
    public int NotificationCheckTimerInterval { get; set; } = 300000;
    /// <summary>
    /// Action sheet labels that DisplayLeaveApplicationsPage offers and that the leave methods
    /// compare the returned choice against, so display and matching rely on the same strings.
    /// </summary>
    private static string NewApplicationString = "Submit New Application";
    /// <summary>
    /// Offered only to roles that are neither accounts nor staff roles; those two role groups
    /// replace it with the more specific labels below.
    /// </summary>
    private static string ExistingApplicationString = "Existing Applications";
    private static string  ExistingPersonalApplicationsString = "Existing Personal Applications";
    private static string ExistingStudentApplicationsString = "Existing Student Applications";
    private static string ExistingStaffApplicationsString = "Existing Staff Applications";

    public AdministratorHomePage()
    {
        // InitializeComponent must run first, since the named tiles and layouts used below are
        // created by the XAML.
        InitializeComponent();
        // The AI assistant tile is hidden in the XAML and shown to online store managers.
        AIAssistantButton.IsVisible = StaticReferences.IsUserAnOnlineStoreManager;
        // The role event's first argument is cast to bool, so it has to carry a bool; the tile
        // follows later role changes without a new navigation.
        StaticReferences.OnlineStoreRoleUpdated += (isManager, _) => AIAssistantButton.IsVisible = (bool)isManager;
        // One-time setup runs from NavigatedTo rather than here, once the page is actually shown.
        NavigatedTo += AdministratorHomePage_NavigatedTo;
        
        // The Timer(callback) constructor leaves the timer stopped; the Change call in the first
        // navigation is what starts it.
        NotificationCheckingTimer = new Timer(ActionOnTimerTick);
    }

    /// <summary>
    /// Guards the one-time setup, so returning to this page from a pushed page does not re-run the
    /// tile changes or restart the timer.
    /// </summary>
    private bool firstLoad = true;
    private void AdministratorHomePage_NavigatedTo(object? sender, NavigatedToEventArgs e)
    {
        // Runs on every navigation, before the firstLoad check, so the shared reference points at
        // this page whenever it is shown.
        StaticReferences.CurrentHomePage = this;
        if (!firstLoad)
        {
            return;
        }

        // UpdateTutorialStatus starts an HTTP request and is not awaited, so the policy pass below
        // runs without waiting for the reply.
        UpdateUIModulesTutorialStatus();
        UpdateUIModulesAccordingToPolicy();
        UpdateLocalNotificationStatus();

        // Starts the periodic notification recheck; the status has just been read once above, so
        // the first tick comes a full interval later.
        NotificationCheckingTimer.Change(NotificationCheckTimerInterval, NotificationCheckTimerInterval);

        firstLoad = false;
    }

    private async void SchoolPickUpImage_Tapped(object? sender, EventArgs e)
    {
        var pickUpPage = new AdministratorSchoolPickupPage();
        ((CustomImageButton)sender).StartAnimation();
        ((CustomImageButton)sender).StopAnimation();
        
        // Both animation calls run before this push, so the tile is not animated during
        // navigation.
        await Shell.Current.Navigation.PushAsync(pickUpPage);
    }

    private async void AdministratorInfoLabel_Tapped(object? sender, EventArgs e)
    {
        // The page's data is loaded before pushing, and the tile animates while LoadHostPageData
        // runs.
        var registrationPageViewModel = new AdministratorRegistrationViewModel();
        var registrationPage = new AdministratorRegistrationPage(registrationPageViewModel);
        
        ((CustomImageButton)sender).StartAnimation();
        var res = await registrationPage.LoadHostPageData();
        ((CustomImageButton)sender).StopAnimation();
        
        // A false result from LoadHostPageData leaves the user on the home page with no
        // navigation.
        if (res)
        {
            await Shell.Current.Navigation.PushAsync(registrationPage);   
        }
    }

    private async void StaffInfo_Tapped(object? sender, EventArgs e)
    {
        // Like most tile handlers, this passes a page-opening method of the (branchId, branchName,
        // numBranches) shape to GetStaffBranchList, together with the current role and the tapped
        // tile. The tile is cast from sender, so these handlers expect CustomImageButton senders.
        await StaffRegistrationHelper.GetStaffBranchList(DisplayStaffDetailsPage,
            StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void Announcement_Tapped(object? sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayNotificationPage,
            StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void ClassTests_Tapped(object? sender, EventArgs e)
    {
        // Reuses TeacherHomePage's class test method; the notification badge is cleared after
        // GetStaffBranchList completes.
        await StaffRegistrationHelper.GetStaffBranchList(TeacherHomePage.DisplayClassTestPage,
            StaticReferences.CurrentRole, (CustomImageButton)sender);
        ((CustomImageButton)sender).DeIndicateNotification();
    }

    private async void ResultMaker_Tapped(object? sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(TeacherHomePage.DisplayClassResultPage,
            StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void SpellingChecker_Tapped(object? sender, EventArgs e)
    {
        // Passes the raw sender on instead of a cast tile.
        await TeacherHomePage.DisplaySpellingsCheckerImage(sender);
    }

    private async void Button_Clicked(object? sender, EventArgs e)
    {
        // Starts the SmallerPopulationScenario simulation; nothing is awaited, so the handler
        // returns as soon as StartSimulation returns.
        var lunchtimePickupMethod = new SmallerPopulationScenario();
        lunchtimePickupMethod.StartSimulation();
    }

    private async void LostAndFoundImage_Tapped(object? sender, EventArgs e)
    {
        // Clears the shared current branch info before the lost and found pages open.
        StaticReferences.UpdateCurrentBranchInfo(null);
        ((CustomImageButton)sender).StartAnimation();
        
        var lostAndFoundPage = new LostAndFoundViewSelectionPage();
        // Opens the page modally; the animation and the badge are cleared only after
        // PushModalAsync returns.
        await Shell.Current.Navigation.PushModalAsync(lostAndFoundPage);
        
        ((CustomImageButton)sender).StopAnimation();
        ((CustomImageButton)sender).DeIndicateNotification();
    }

    private async void LeaveApplication_Tapped(object? sender, EventArgs e)
    {
        ((CustomImageButton)sender).DeIndicateNotification();
        await StaffRegistrationHelper.GetStaffBranchList(DisplayLeaveApplicationsPage,
            StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private void  AssignmentItemsView_Tapped(object? sender, EventArgs e)
    {
        TeacherHomePage.DisplayAssignmentPage((CustomImageButton)sender, StaticReferences.CurrentRole, true);
    }

    private async void GradeMapper_Tapped(object? sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayGradeMapperPage,
            StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void Attendance_Tapped(object? sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(TeacherHomePage.DisplayAttendancePage,
            StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void Analytics_Tapped(object? sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayAnalyticsPage,
            StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void StudentInfoLabel_Tapped(object? sender, EventArgs e)
    {
        // Uses ParentHomePage's student info method as the callback.
        await StaffRegistrationHelper.GetStaffBranchList(ParentHomePage.DisplayStudentInfoPage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void TimeTableGenerator_Tapped(object? sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayTimeTablePage,
            StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void BehaviourTracker_Tapped(object? sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(TeacherHomePage.DisplayBehaviourTrackerPage, StaticReferences.CurrentRole, (CustomImageButton)sender);
    }

    private async void SafeguardingDSL_Tapped(object? sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(TeacherHomePage.DisplaySafeguardingPage,
            StaticReferences.CurrentRole, (CustomImageButton)sender);
    }
    

    /// <summary>
    /// Offers the timetable views the current role may use and returns the picked one, or null on
    /// cancel. Admin roles are checked first and get All, ByDayNumber, ByTeacher and
    /// OnlyByMySchedule. Other staff roles get All and OnlyByMySchedule, and every remaining role
    /// gets All only.
    /// </summary>
    private static async Task<TimeTableView?> PresentTimeTableViewOptions()
    {
        // Pairs each display name with its TimeTableView value; the names become the action sheet
        // buttons and are matched back to values below.
        var filteredChoices = AppEnums.GetEnumDisplayNameDictionary(typeof(TimeTableView));
        List<KeyValuePair<string, Enum>> finalChoices;
        if (StaticReferences.IsCurrentRoleAnAdminRole)
        {
            finalChoices = filteredChoices.Where(c => c.Value is TimeTableView.All or TimeTableView.ByDayNumber or TimeTableView.ByTeacher or TimeTableView.OnlyByMySchedule).ToList();
        }
        else if (StaticReferences.IsCurrentRoleAStaffRole)
        {
            finalChoices = filteredChoices.Where(c =>  c.Value is TimeTableView.All or TimeTableView.OnlyByMySchedule).ToList();
        }
        else
        {
            finalChoices = filteredChoices.Where(c => c.Value is TimeTableView.All).ToList();
        }

        // With a single option no sheet is shown, so a non-staff role gets All without a prompt.
        if (finalChoices.Count == 1)
        {
            return (TimeTableView)finalChoices[0].Value;
        }

        // The cancel label here is lowercase "cancel", and the check below compares against that
        // same spelling.
        var choice = await Application.Current.MainPage.DisplayActionSheet(
            $"View TimeTable By", "cancel", null, finalChoices.Select(c => c.Key).ToArray());

        if (choice == null || choice == "cancel")
        {
            return null;
        }
        
        // The picked name came from finalChoices' keys, so this lookup finds its entry.
        var timeTableViewChoice = finalChoices.Where(c => c.Key == choice).FirstOrDefault().Value;
        return (TimeTableView)timeTableViewChoice;
    }

    /// <summary>
    /// Timetable entry point, used as a GetStaffBranchList callback and callable from other pages.
    /// Admins first choose create, delete or view; all other roles go straight to viewing an
    /// existing timetable. Viewing then narrows to a grade, a teacher or the caller's own schedule,
    /// fetches the periods and pushes TimeTableDetailPage.
    /// </summary>
    public static async Task DisplayTimeTablePage(int branchId, string branchName, int numBranches)
    {
        var customCreate = "Create New TimeTable";
        var customDelete = "Delete TimeTables";
        var customViewIndividual = "See Individual Class TimeTables";
        List<string> timetableModes = null;
        string finalChoice = null;
        if (StaticReferences.IsCurrentRoleAnAdminRole)
        {
            timetableModes = new List<string>(){customCreate, customDelete,customViewIndividual};
            var option = await Application.Current.MainPage.DisplayActionSheet(
                $"Choose Mode", "Cancel", null, timetableModes.ToArray());
            if (option == null || option == "Cancel")
            {
                return;
            }
            if (option == customDelete)
            {
                // Each tuple pairs a group id (Item1) with its display name (Item2).
                var existingGroupsRes = await StaticReferences.HttpCommsObject.GetEntity<List<Tuple<int,string>>>($"TimeTables/GetExistingTimeTableGroups/{branchId}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
                // A null object is taken to mean no groups exist; the user sees an alert and the
                // flow ends.
                if (existingGroupsRes.Object == null)
                {
                    await Shell.Current.DisplayAlert("TimeTables Missing", 
                    "No TimeTables have been created yet. Admin(s) should create a timetable first", "Ok");
                    return;
                }
                
                var resList = existingGroupsRes.Object;
                // Keyed by name so the chosen sheet label maps back to its id; ToDictionary throws
                // ArgumentException if two groups share a name.
                var groupDictionary = resList.ToDictionary(r => r.Item2);
                var groupChoice = await Application.Current.MainPage.DisplayActionSheet(
                    $"Choose Group", "Cancel", null, groupDictionary.Keys.ToArray());

                if (groupChoice == null || groupChoice == "Cancel")
                {
                    return;
                }

                // Item1 is the id sent to the delete endpoint, e.g. choosing "Group A" from (12,
                // "Group A") deletes group 12.
                var groupToDelete = groupDictionary[groupChoice].Item1;
                var deleteConfirmed = await Shell.Current.DisplayAlert("Confirm Deletion",
                    $"Proceed with deleting this TimeTable?", "yes", "no");
                    
                // Declining the confirmation ends the flow without sending a request.
                if (deleteConfirmed)
                {
                    var deletionResponse = await StaticReferences.HttpCommsObject
                        .DeleteEntity($"TimeTables/DeleteTimeTableGroup/{groupToDelete}",
                            StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

                    if (deletionResponse.IsSuccessStatusCode == false)
                    {
                        await Shell.Current.DisplayAlert("Deletion Failed", "Existing timetable could not be deleted. Try again later.", "Ok");
                    }
                    else
                    {
                        await Shell.Current.DisplayAlert("Success", "Successfully deleted TimeTable", "Ok");
                    }
                }
                
                return;
            }
            
            // Reaching this line means Create or See Individual was chosen. "New" or "Existing"
            // also becomes the mode segment of the grade choices URL further down.
            finalChoice = option == customCreate? "New" : "Existing";

            // Creation runs in its own page, so this flow stops after the push.
            if (option == customCreate)
            {
                await Shell.Current.Navigation.PushAsync(
                    new TimeTableAutomationStoryBoardPage(branchId));
                return;
            }
        }
        else
        {
            // Non-admin roles can only view existing timetables.
            finalChoice = "Existing";
            timetableModes = new List<string>(){customViewIndividual};
        }


        TimeTableView? timeTableViewChoice = null;
        if (finalChoice == "Existing")
        {
            // finalChoice is "Existing" whenever this point is reached, since the create path
            // returned above, so a view is always requested; null means the sheet was cancelled.
            timeTableViewChoice = await PresentTimeTableViewOptions();

            if (timeTableViewChoice == null) return;
        }

        GradeDTO gradeDto = null;
        // For student roles the branchName argument carries a grade serialized as JSON. That grade
        // is used directly instead of asking the user to pick one.
        if (StaticReferences.IsCurrentRoleAStudentRole && branchName != null)
        {
            gradeDto = Newtonsoft.Json.JsonConvert.DeserializeObject<GradeDTO>(branchName);
        }

        Dictionary<string, GradeDTO> gradeDictionary = null;
        // The teacher-based views need no grade. All other views, including All and ByDayNumber,
        // fetch the grades that have timetables for this mode, branch and role.
        if (timeTableViewChoice != TimeTableView.ByTeacher && timeTableViewChoice != TimeTableView.OnlyByMySchedule)
        {
            var gradeChoicesRes = await StaticReferences.HttpCommsObject
                .GetEntity<List<GradeDTO>>($"TimeTables/GetTimeTableChoices/{finalChoice}/{branchId}/{StaticReferences.CurrentRole}",
                    StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            // A null response, a null object and an empty list all end the flow with the same
            // alert.
            if (gradeChoicesRes == null || gradeChoicesRes.Object == null || gradeChoicesRes.Object.Count == 0)
            {
                await Shell.Current.DisplayAlert("Missing TimeTable", "No TimeTables available yet.", "Ok");
                return;
            }

            var gradeChoices = gradeChoicesRes.Object;
            // Keyed by grade name so the chosen label maps to its GradeDTO; duplicate names would
            // make ToDictionary throw.
            gradeDictionary = gradeChoices.ToDictionary(g => g.Name);
            if (gradeDto == null)
            {
                //If user doesn't come from a specific grade timetable viewing context
                //present all the choices
                var gradeChoice = await Shell.Current.DisplayActionSheet(
                    $"Choose Grade", "Cancel", null, gradeDictionary.Keys.ToArray());

                if (gradeChoice == null || gradeChoice == "Cancel")
                {
                    return;
                }

                gradeDto = gradeDictionary[gradeChoice];
            }
            else if (!gradeDictionary.ContainsKey(gradeDto.Name))
            {
                // A preset grade from the student path must be one the server lists; otherwise the
                // user is told its timetable is missing.
                await Shell.Current.DisplayAlert("Missing TimeTable",
                    $"TimeTable is not available for {gradeDto.Name} yet.", "Ok");
                return;
            }

            // The dictionary is only needed for the lookups above.
            gradeDictionary = null;
        }

        // Each branch below sets the request endpoint, the title for TimeTableDetailPage, the name
        // used in the missing-timetable alert, and titleExtra.
        string endpoint = null;
        string dashboardTitle = null;
        int titleExtra = 1;
        string entityName = "";

        if (timeTableViewChoice == TimeTableView.OnlyByMySchedule)
        {
            endpoint = $"TimeTables/GetExistingTimeTableViewForTeacher/{timeTableViewChoice}";
            dashboardTitle = "Your Schedule";
            titleExtra = 0;
            entityName = "you";
        }
        else if (timeTableViewChoice == TimeTableView.ByTeacher)
        {
            // Admins pick a teacher of this branch; cancelling the picker ends the flow.
            var staffDto = await StaffRegistrationHelper.PresentStaffMemberOptions(branchId, UserRoleCodeType.Teacher.ToString());
            if (staffDto == null) return;
            
            endpoint = $"TimeTables/GetExistingTeacherTimeTableViewForAdmin/{timeTableViewChoice}/{staffDto.ModelId}";
            dashboardTitle = $"{staffDto.FullName}'s Schedule";
            titleExtra = 0;
            entityName = staffDto.FullName;
        }
        else
        {
            // Grade views put the grade id and the chosen view in the path; gradeDto has been set
            // by this point, either through the picker or from the student JSON.
            endpoint = $"TimeTables/GetExistingTimeTable/{gradeDto.ModelId}/{timeTableViewChoice}";
            dashboardTitle = gradeDto?.Name;
            titleExtra = 0;
            entityName = gradeDto.Name;
        }
        

        var res =
            await StaticReferences.HttpCommsObject.GetEntity<TimeTableDetailDto>(
                endpoint, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        
        // A timetable is shown only when the response has an object, a period count per day and at
        // least one period; anything else falls through to the alert.
        if (res.Object != null && res.Object.NumPeriodsPerDay != null &&
            res.Object.TimeTablePeriodDtos?.Count > 0)
        {
            // The count handed to the layout helper is NumPeriodsPerDay plus titleExtra; each
            // branch above sets titleExtra to 0, so 8 periods per day passes 8.
            var finalPeriodsToDisplay = StaffRegistrationHelper.RearrangePeriodListForLayout(
                res.Object.TimeTablePeriodDtos, (int)res.Object.NumPeriodsPerDay + titleExtra);
            
            // Each period DTO is copied field by field into a view model tagged with the chosen
            // view. The page also receives the title and the timetable id.
            await Shell.Current.Navigation.PushAsync(new TimeTableDetailPage(finalPeriodsToDisplay.Select(p =>
                new TimeTablePeriodViewModel()
                {
                    Duration = p.Duration,
                    Number = p.Number,
                    TimeTableView = timeTableViewChoice,
                    PeriodType = p.PeriodType,
                    PeriodDayNumber = p.PeriodDayNumber,
                    StartTime = p.StartTime,
                    SubjectId = p.SubjectId,
                    SubjectName = p.SubjectName,
                    ShortSubjectName = p.ShortSubjectName,
                    TeacherId = p.TeacherId,
                    TeacherName = p.TeacherName,
                    TimeTablePeriodId = p.TimeTablePeriodId
                }).ToList(), dashboardTitle, res.Object.TimeTableId));   
        }
        else
        {
            // entityName fills the message, e.g. "you" for one's own schedule, or the teacher's or
            // grade's name.
            await Shell.Current.DisplayAlert("Missing TimeTable",
                $"A TimeTable has not been created for {entityName}," +
                $"yet. Admin(s) should create a new TimeTable first.", "Ok");
            return;
        }
    }
    
    /// <summary>
    /// GetStaffBranchList callback: data is preloaded before the push so the page opens filled;
    /// branchName and numBranches are not used.
    /// </summary>
    private async Task DisplayStaffDetailsPage(int branchId, string branchName, int numBranches)
    {
        var staffRegistrationPage = new StaffRegistrationAndInfoPage(branchId);
        await staffRegistrationPage.PreLoadData();
        await Shell.Current.Navigation.PushAsync(staffRegistrationPage);
    }
    
    private async Task DisplayNotificationPage(int branchId, string branchName, int numBranches)
    {
        // All three branch values are passed through to the notification page.
        var notificationPage = new NotificationSendPage(branchId, branchName, numBranches);
        await Shell.Current.Navigation.PushAsync(notificationPage);
    }

    /// <summary>
    /// Asks for a grade in the branch, then lets GradeMappingPage fetch and show that grade's
    /// mapping using the get and set endpoints. Cancelling the grade picker ends the flow.
    /// </summary>
    public async Task DisplayGradeMapperPage(int branchId, string branchName, int numBranches)
    {
        var gradeDTO = await StaffRegistrationHelper.PresentGradeOptions(branchId);
        if (gradeDTO == null)
        {
            return;
        }

        // The call is not awaited, so the method returns while the grade mapper is still loading.
        GradeMappingPage.FetchDataAndPresentGradeMapper(
            "Grades/GetGradeMapping/", "Grades/SetGradeMapping", null, gradeDTO.ModelId);
    }
    
    /// <summary>
    /// Builds the leave action list from the role, then routes the choice. Accounts roles get New
    /// and Existing Personal. Staff roles get New, Existing Personal and Existing Student, and
    /// admins also get Existing Staff. Every other role gets New and Existing.
    /// </summary>
    public async static Task DisplayLeaveApplicationsPage(int branchId, string branchName, int numBranches)
    {
        var applicationChoices = new List<string>(){NewApplicationString, ExistingApplicationString};
        if (StaticReferences.IsCurrentRoleAnAccountsRole)
        {
            applicationChoices.Remove(ExistingApplicationString);
            applicationChoices.Add(ExistingPersonalApplicationsString);
        }
        else if (StaticReferences.IsCurrentRoleAStaffRole)
        {
            // Index 1 is ExistingApplicationString, since the list starts as [New, Existing].
            applicationChoices.RemoveAt(1);
            applicationChoices.Add(ExistingPersonalApplicationsString);
            applicationChoices.Add(ExistingStudentApplicationsString);
            if (StaticReferences.IsCurrentRoleAnAdminRole)
            {
                applicationChoices.Add(ExistingStaffApplicationsString);
            }
        }
        
        var applicationTypeChoice = await Application.Current.MainPage.DisplayActionSheet(
            "Choose Action", "Cancel", null, applicationChoices.ToArray());
        
        if (applicationTypeChoice == null || applicationTypeChoice == "Cancel")
        {
            return;
        }

        // Staff roles route by label. The personal and staff labels set the leave type for the
        // staff flow, the student label goes to the student flow, and New reaches the staff flow
        // with a null type.
        if (StaticReferences.IsCurrentRoleAStaffRole)
        {
            LeaveApplicationTypes? leaveApplicationType = null;
            if (applicationTypeChoice == ExistingPersonalApplicationsString)
            {
                leaveApplicationType = LeaveApplicationTypes.AdminOrTeacherLeaveApplication;
            }
            else if (applicationTypeChoice == ExistingStaffApplicationsString)
            {
                leaveApplicationType = LeaveApplicationTypes.StaffMemberLeaveApplication;
            }
            else if (applicationTypeChoice == ExistingStudentApplicationsString)
            {
                await ProcessStudentLeaveApplication(applicationTypeChoice);
                return;
            }

            await ProcessStaffLeaveApplication(applicationTypeChoice, branchId, leaveApplicationType);
        }
        else
        {
            // Every role for which IsCurrentRoleAStaffRole is false goes through the student flow,
            // whichever label it picked.
            await ProcessStudentLeaveApplication(applicationTypeChoice);
        }
    }

    /// <summary>
    /// For New, opens a blank staff leave form for the role and branch. Otherwise the user picks a
    /// date, and the applications on that date are fetched for the given type. A single result
    /// opens its detail page directly; any other count opens a list page.
    /// </summary>
    private static async Task ProcessStaffLeaveApplication(string applicationTypeChoice, int branchId, LeaveApplicationTypes? leaveApplicationType)
    {
        if (applicationTypeChoice == NewApplicationString)
        {
            var registrationPage =
                await LeaveApplicationRegistrationAndInfoPage.GetNewLeaveApplicationPage(
                    $"StaffLeaveApplications/GetNewStaffLeaveApplicationForm/{StaticReferences.CurrentRole}/{branchId}");

            await Shell.Current.Navigation.PushAsync(registrationPage);
        }
        else
        {
            // FetchAndDisplayDates returns the chosen date, which is embedded as-is in the next
            // path; null means no date was picked.
            var res = await StaffRegistrationHelper.FetchAndDisplayDates(
                $"StaffLeaveApplications/GetStaffLeaveApplicationsDateRangeForRoleWithCounts/" +
                $"{branchId}/{leaveApplicationType}", "Leave Application");

            //Break here cos no report found
            if (res == null) return;

            var gradeDictionaryRes =
                await StaticReferences.HttpCommsObject.GetEntity<List<LeaveApplicationItemDTO>>(
                    $"StaffLeaveApplications/GetStaffLeaveApplicationsOnDate/{res}/{branchId}/{leaveApplicationType}",
                    StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            // A null object ends the flow silently, with no alert.
            if (gradeDictionaryRes.Object == null) return;

            // Exactly one application skips the list and opens its detail page. Zero or several
            // open GenericModelDisplayPage, so a date with no applications shows an empty list.
            if (gradeDictionaryRes.Object.Count == 1)
            {
                var resPage = await LeaveApplicationRegistrationAndInfoPage
                    .GetSelectedLeaveApplicationPage("StaffLeaveApplications/GetStaffLeaveApplicationDetail/",
                        gradeDictionaryRes.Object[0].ModelId);

                // A null page from GetSelectedLeaveApplicationPage means nothing is pushed.
                if (resPage != null)
                {
                    // Break Here cos report found. return
                    await Shell.Current.Navigation.PushModalAsync(resPage);
                }
            }
            else
            {
                // Each item is wrapped in a StaffLeaveApplicationItemViewModel and cast to object
                // for the generic page, which shows the items with the named data template under
                // the staff header view.
                await Shell.Current.Navigation.PushModalAsync(new GenericModelDisplayPage(
                    gradeDictionaryRes.Object.Select(la =>
                        new StaffLeaveApplicationItemViewModel(la)).Cast<object>().ToList(),
                    new StaffLeaveApplicationHeaderView(),
                    "StaffLeaveApplicationDataTemplate",
                    "Staff Members"));
            }
        }
    }

    /// <summary>
    /// Student leave flow for the current role. New opens the generic form; existing applications
    /// are found by date and come back grouped per grade.
    /// </summary>
    private static async Task ProcessStudentLeaveApplication(string applicationTypeChoice)
    {
        if (applicationTypeChoice == NewApplicationString)
        {
            var registrationPage =
                await LeaveApplicationRegistrationAndInfoPage.GetNewLeaveApplicationPage(
                    "LeaveApplications/GetNewApplicationForm");

            await Shell.Current.Navigation.PushAsync(registrationPage);
        }
        else
        {
            var res = await StaffRegistrationHelper.FetchAndDisplayDates(
                $"LeaveApplications/GetLeaveApplicationsDateRangeForRoleWithCounts/" +
                $"{StaticReferences.CurrentRole}", "Leave Application");

            //Break here cos no report found
            if (res == null) return;

            var gradeDictionaryRes =
                await StaticReferences.HttpCommsObject.GetEntity<List<LeaveApplicationsPerGrade>>(
                    $"LeaveApplications/GetGradesDictionaryForLeaveApplicationsOnDate/" +
                    $"{StaticReferences.CurrentRole}/{res}",
                    StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (gradeDictionaryRes.Object == null) return;

            // The grade list is skipped only when there is exactly one grade holding exactly one
            // application; e.g. one grade with two applications still opens the grade selection
            // page.
            if (gradeDictionaryRes.Object.Count == 1 &&
                gradeDictionaryRes.Object[0].LeaveApplicationItemDTOs.Count == 1)
            {
                var resPage = await LeaveApplicationRegistrationAndInfoPage
                    .GetSelectedLeaveApplicationPage("LeaveApplications/GetLeaveApplicationDetail/",
                        gradeDictionaryRes.Object[0].LeaveApplicationItemDTOs[0].ModelId);

                if (resPage != null)
                {
                    // Break Here cos report found. return
                    await Shell.Current.Navigation.PushModalAsync(resPage);
                }
            }
            else
            {
                // LoadModels runs before the push, so the page appears with its models already
                // loaded.
                var gradeSelectionPage = new GradeSelectionForLeaveApplicationPage(gradeDictionaryRes.Object,
                    StaticReferences.ActiveModelId, -1, StaticReferences.CurrentRole, "GradeTappedViewDataTemplate");
                await gradeSelectionPage.LoadModels(true);
                await Shell.Current.Navigation.PushAsync(gradeSelectionPage);
            }
        }
    }

    /// <summary>
    /// Collects analytics for each of the parent's children, asking for a term per child, and shows
    /// the merged results on one page. Cancelling the term sheet for any child ends the whole flow
    /// and drops the results gathered so far. A child whose response has a null object adds
    /// nothing.
    /// </summary>
    public static async Task DisplayStudentAnalyticsPageForParent()
    {
        var students = await StudentHelper.GetAllStudentsForParent();
        if (students == null)
        {
            return;
        }
        
        List<StudentClassTestInfoDTO> StudentClassTestInfoDTOs = new();
        List<StudentAttendanceInfoDTO> StudentAttendanceInfoDTOs = new();
        foreach (var student in students)
        {
            // The term sheet is shown for the child's branch and titled with the child's full
            // name.
            var resTerm = await StaffRegistrationHelper.PresentDynamicTermOptions(student.Grade.BranchId, $" for \n{student.PersonalDetail.FullName}");
            if (resTerm == null)
            {
                return;
            }

            var res = await StaticReferences.HttpCommsObject.GetEntity<StudentAnalyticsForStaffDTO>(
                $"Analytics/GetStudentPerformancesForGrade/{student.GradeId}/{student.Id}/{resTerm}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (res.Object != null)
            {
                StudentClassTestInfoDTOs.AddRange(res.Object.StudentClassTestInfoDTOs);
                StudentAttendanceInfoDTOs.AddRange(res.Object.StudentAttendanceInfoDTOs);
            }
        }
        
        // No grade maps and no term are passed for this merged view.
        await PresentStudentPerformanceForTargetGrade(StudentClassTestInfoDTOs, StudentAttendanceInfoDTOs, null, $"Student(s) Performance", null);
    }

    /// <summary>
    /// Asks for the term first, so every role sees the term sheet; only staff roles then continue
    /// to a category, and others return after choosing.
    /// </summary>
    public async static Task DisplayAnalyticsPage(int branchId, string branchName, int numBranches)
    {
        var resTerm = await StaffRegistrationHelper.PresentDynamicTermOptions(branchId, "");
        if (resTerm == null)
        {
            return;
        }
        
        if (StaticReferences.IsCurrentRoleAStaffRole)
        {
            var choice = await Shell.Current.DisplayActionSheet("Choose Category", "Cancel", null,
                new string[] { "Student Performance", "Class Performance" });

            if (choice == null || choice == "Cancel")
            {
                return;
            }

            // Student Performance narrows to one grade, while Class Performance fetches every
            // grade of the branch in one call.
            if (choice == "Student Performance")
            {
                var gradeDto = await StaffRegistrationHelper.PresentGradeOptions(branchId);
                if (gradeDto == null)
                {
                    return;
                }

                await GetStudentsPerformanceForTargetGrade(resTerm, gradeDto);
            }
            else
            {
                var res = await StaticReferences.HttpCommsObject.GetEntity<StudentAnalyticsForStaffDTO>(
                    $"Analytics/GetStudentsAllGradePerformancesForBranchFaster/{branchId}/{resTerm}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
                if (res.Object != null)
                {
                    // resTerm is non-null here, because a null term returned earlier.
                    await PresentPerformanceForAllGrades(res.Object.StudentClassTestInfoDTOs, res.Object.StudentAttendanceInfoDTOs, resTerm.Value);   
                }
            }
        }
    }
    
    /// <summary>
    /// Callers pass a non-null term, since resTerm.Value throws InvalidOperationException on null
    /// once the response has an object. The grade's maps are turned into a string by
    /// GradeMap.SetGradeMapping for the result page.
    /// </summary>
    public static async Task GetStudentsPerformanceForTargetGrade(SchoolTermNumber? resTerm, GradeDTO gradeDTO)
    {
        var res = await StaticReferences.HttpCommsObject.GetEntity<StudentAnalyticsForStaffDTO>(
            $"Analytics/GetStudentsPerformancesForGrade/{gradeDTO.ModelId}/{resTerm}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        if (res.Object != null)
        {
            await PresentStudentPerformanceForTargetGrade(res.Object.StudentClassTestInfoDTOs, res.Object.StudentAttendanceInfoDTOs, GradeMap.SetGradeMapping(gradeDTO.GradeMaps), $"{gradeDTO.Name}\nStudent Performance", resTerm.Value);   
        }
    }

    private static async Task PresentPerformanceForAllGrades(List<StudentClassTestInfoDTO> StudentClassTestInfoDTOs, List<StudentAttendanceInfoDTO> StudentAttendanceInfoDTOs, SchoolTermNumber term)
    {
        // Rows are keyed by grade name, so each grade becomes one row combining its tests and its
        // attendance.
        var studentPerformanceDictionary = StudentClassTestInfoDTOs.GroupBy(s => s.GradeName).ToDictionary(g => g.Key);
        var studentAttendanceDictionary = StudentAttendanceInfoDTOs.GroupBy(s => s.GradeName).ToDictionary(g => g.Key);

        await PresentPerformanceData($"All Grades' Performance", null, studentPerformanceDictionary, studentAttendanceDictionary, "AllGradeAnalyticsforStaffDataTemplate", new AllGradeAnalyticsForStaffItemSubView(), term);
    }

    /// <summary>
    /// Builds one row per name holding present, absent and leave counts plus the dated entries,
    /// sorts the rows by name and shows them modally. isStaffAttendance is set on every row.
    /// </summary>
    public static async Task PresentStudentMonthlyAttendanceForTargetGrade(AttendanceMonthlyAnalyticsDto  attendanceMonthlyAnalyticsDto, string title, bool isStaffAttendance)
    {
        // Entries are grouped by Name, so two people with the same name merge into one row.
        var studentAttendanceDictionary = attendanceMonthlyAnalyticsDto.StudentAttendanceInfoDTOs.GroupBy(s => s.Name).ToDictionary(g => g.Key);

        var numTotalAttendances = attendanceMonthlyAnalyticsDto.NumAttendances;
        var attendanceMonthlyAnalyticsViewModels = new List<AttendanceMonthlyAnalyticsItemViewModel>();
        foreach (var studentName in studentAttendanceDictionary.Keys)
        {
            var attendanceInfo = studentAttendanceDictionary[studentName].ToList();
            var numPresents = attendanceInfo.Where(a => a.AttendanceStatus == StudentAttendanceStatus.Present)
                .Count();
            var numAbsentees = attendanceInfo.Where(a => a.AttendanceStatus == StudentAttendanceStatus.Absent)
                .Count();
            var numLeaves = attendanceInfo.Where(a => a.AttendanceStatus == StudentAttendanceStatus.Leave)
                .Count();
            
            // TotalAttendances counts only Present, Absent and Leave entries; e.g. 18 present, 1
            // absent and 1 leave give 20, and an entry with any other status is left out of every
            // count.
            attendanceMonthlyAnalyticsViewModels.Add(new AttendanceMonthlyAnalyticsItemViewModel()
            {
                AttendanceInfoViewModels = attendanceInfo.Select(s =>
                    new AttendanceInfoViewModel()
                    {
                        DateTime = s.DateTime,
                        EntryTime = s.EntryTime,
                        ExitTime = s.ExitTime,
                        AttendanceStatus = s.AttendanceStatus,
                    }).ToList(),
                IsStaffAttendance = isStaffAttendance,
                StudentName = studentName,
                NumPresents = numPresents,
                NumAbsentees = numAbsentees,
                NumLeaves = numLeaves,
                TotalAttendances = numPresents + numAbsentees + numLeaves
            });
        }

        var studentClassTestGradingReadOnlyPage = new StudentClassTestGradingReadOnlyPage(
            title,
            "AttendanceMonthlyAnalyticsDataTemplate",
            new AttendanceMonthlyAnalyticsItemSubView(),
            new AttendanceMonthlyAnalyticsHeaderView(),
            null);

        // Rows are sorted by StudentName before they reach the page.
        studentClassTestGradingReadOnlyPage.UpdateUI(
            attendanceMonthlyAnalyticsViewModels
                .OrderBy(s => s.StudentName).Cast<object>().ToList());

        await Shell.Current.Navigation.PushModalAsync(studentClassTestGradingReadOnlyPage);
    }
    
    private static async Task PresentStudentPerformanceForTargetGrade(List<StudentClassTestInfoDTO> StudentClassTestInfoDTOs, List<StudentAttendanceInfoDTO> StudentAttendanceInfoDTOs, string gradeMaps, string title, SchoolTermNumber? term)
    {
        // Rows are keyed by person name rather than by grade, giving one row per student.
        var studentPerformanceDictionary = StudentClassTestInfoDTOs.GroupBy(s => s.Name).ToDictionary(g => g.Key);
        var studentAttendanceDictionary = StudentAttendanceInfoDTOs.GroupBy(s => s.Name).ToDictionary(g => g.Key);

        await PresentPerformanceData(title, gradeMaps, studentPerformanceDictionary, studentAttendanceDictionary, "StudentAnalyticsforStaffDataTemplate", new StudentAnalyticsForStaffItemSubView(), term);
    }

    /// <summary>
    /// Shared by the per-student and per-grade views. Builds one
    /// StudentAnalyticsForStaffItemViewModel per key, combining that key's tests and attendance.
    /// Sorts the rows by Name and pushes the read-only page modally with the given template, item
    /// view and grade maps.
    /// </summary>
    static async Task PresentPerformanceData(string title, string gradeMaps, Dictionary<string, IGrouping<string, StudentClassTestInfoDTO>> performanceDictionary, Dictionary<string, IGrouping<string, StudentAttendanceInfoDTO>> attendanceDictionary, string dataTemplate, IHtmlDisplayEntity htmlDisplayEntity, SchoolTermNumber? term)
    {
        // Keys from both dictionaries are merged and de-duplicated, so a key with only tests or
        // only attendance still gets a row; e.g. tests for A and B plus attendance for B and C
        // give rows A, B and C.
        var classTestKeysList = performanceDictionary.Keys.ToList();
        classTestKeysList.AddRange(attendanceDictionary.Keys.ToList());
        var studentAnalyticsForStaffItemViewModels = classTestKeysList.Distinct().ToList().Select(s =>
        {
            var studentCLassTestInfoList = new List<StudentClassTestInfoDTO>();
            // A key missing from one side gets an empty list for that side.
            if (performanceDictionary.ContainsKey(s))
            {
                studentCLassTestInfoList.AddRange(performanceDictionary[s].ToList());
            }

            var studentAttendanceInfoList = new List<StudentAttendanceInfoDTO>();
            if (attendanceDictionary.ContainsKey(s))
            {
                studentAttendanceInfoList.AddRange(attendanceDictionary[s].ToList());
            }
            
            return new StudentAnalyticsForStaffItemViewModel(
                s, term, studentCLassTestInfoList, studentAttendanceInfoList);
        }).ToList();

        var studentClassTestGradingReadOnlyPage = new StudentClassTestGradingReadOnlyPage(
            title,
            dataTemplate,
            htmlDisplayEntity,
            new StudentAnalyticsForStaffHeaderView(),
            gradeMaps);
            
        studentClassTestGradingReadOnlyPage.InitializeUI(
            studentAnalyticsForStaffItemViewModels.OrderBy(s => s.Name).Cast<object>().ToList());

        await Shell.Current.Navigation.PushModalAsync(studentClassTestGradingReadOnlyPage);
    }
    

    /// <summary>
    /// Reads notification state for each tile and lights the tiles that have pending items. The
    /// leave tile is checked for both student and staff leave types on the same button, and the
    /// second check can overwrite the first. Each result is therefore read right after its check,
    /// and the combined OR is reapplied at the end.
    /// </summary>
    public async void UpdateLocalNotificationStatus()
    {
        await NotificationHelper.GetNotificationStatus<LostAndFound>("SchoolAdmin", LostAndFoundCustomButton);
        await NotificationHelper.GetNotificationStatus<Assignment>("SchoolAdmin", AssignmentsCustomButton);
        var overallLeaveApplicationStatus = false;
        await NotificationHelper.GetNotificationStatus<LeaveApplication>("SchoolAdmin", LeaveApplicationCustomButton);
        overallLeaveApplicationStatus = overallLeaveApplicationStatus || LeaveApplicationCustomButton.GetNotificationButtonStatus();
        await NotificationHelper.GetNotificationStatus<StaffLeaveApplication>("SchoolAdmin", LeaveApplicationCustomButton);
        overallLeaveApplicationStatus = overallLeaveApplicationStatus || LeaveApplicationCustomButton.GetNotificationButtonStatus();
        if (overallLeaveApplicationStatus)
        {
            LeaveApplicationCustomButton.IndicateNotification();
        }
    }

    /// <summary>
    /// Timer callbacks run on a thread pool thread, and the update touches UI tiles, so the work is
    /// posted to the main thread.
    /// </summary>
    public void ActionOnTimerTick(object? timer)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            UpdateLocalNotificationStatus();
        });
    }

    /// <summary>
    /// Shows the activity indicator and the blocker layout; UnFreezeUI reverses both.
    /// </summary>
    public void FreezeUI()
    {
        this.mainActivityIndicator.IsRunning = true;
        this.BlockerVerticalLayout.IsVisible = true;
    }

    public void UnFreezeUI()
    {
        this.mainActivityIndicator.IsRunning = false;
        this.BlockerVerticalLayout.IsVisible = false;
    }

    private void TapGestureRecognizer_Tapped(object? sender, TappedEventArgs e)
    {
    }

    /// <summary>
    /// UpdateTutorialStatus is async and is started here without being awaited.
    /// </summary>
    public void UpdateUIModulesTutorialStatus()
    {
        UpdateTutorialStatus(this.mainGrid);
    }

    public void UpdateUIModulesAccordingToPolicy()
    {
        // Filters policies by the "SchoolAdmin" role string, the same one used for the
        // notification checks.
        RemoveUnusedModules(this.mainGrid, "SchoolAdmin");
    }
    
    
    /// <summary>
    /// Sets each tile's HideTutorialLink from the server's list of tutorial ids. A link is shown
    /// only for a tile whose LogicalId is in that list and, for non-branch users, also in
    /// AllowedModulesForNonBranchUsers; every other tile hides it. A null response object leaves
    /// all tiles unchanged.
    /// </summary>
    public static async Task UpdateTutorialStatus(Grid mainGrid)
    {
        var tutorialIdsRes =
            await StaticReferences.HttpCommsObject.GetEntity<List<int>>("Users/GetTutorialsStatus",
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        if (tutorialIdsRes.Object != null)
        {
            var tutorialIds = tutorialIdsRes.Object;
            // Children are copied with ToList before the loop. Only exact CustomImageButton
            // instances are handled, since the types are compared with GetType equality.
            foreach (var child in mainGrid.Children.ToList())
            {
                if (child.GetType() == typeof(CustomImageButton))
                {
                    var actualElement = (CustomImageButton)child;
                    if (actualElement.LogicalId != null)
                    {
                        if (tutorialIds.Contains(Convert.ToInt32(actualElement.LogicalId)))
                        {
                            if (StaticReferences.IsUserANonBranchUser)
                            {
                                if (StaticReferences.AllowedModulesForNonBranchUsers.Contains((int)actualElement.LogicalId.Value))
                                {
                                    actualElement.HideTutorialLink = false;
                                }
                                else
                                {
                                    actualElement.HideTutorialLink = true;
                                }
                            }
                            else
                            {
                                actualElement.HideTutorialLink = false;
                            }
                            
                        }
                        else
                        {
                            actualElement.HideTutorialLink = true;
                        }
                    }
                    else
                    {
                        actualElement.HideTutorialLink = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides a tile only when every branch policy listing the role marks its module unused. E.g.
    /// with two matching policies, id 5 listed by both counts 2 and is removed, while id 7 listed
    /// by one counts 1 and stays.
    /// </summary>
    public static void RemoveUnusedModules(Grid mainGrid, string targetRole)
    {
        var policies = StaticReferences.CurrentBranchAppPolicies;
        switch (policies)
        {
            // With no policies loaded, the grid is left as it is.
            case null:
                return;
            
            default:
                var filteredPolicies = policies.Values.Where(a => a.UserRoles.Contains(targetRole)).ToList();
                var unusedLogicalIds = filteredPolicies.SelectMany(v => v.Branch.UnusedAppModules.Select(u => u.LogicalId)).Where(l => l != null).ToList();
                // If no matching policy lists any unused module, nothing is removed and the tiles
                // keep their XAML positions.
                if (unusedLogicalIds.Count == 0) return;
                
                var numPolicies = filteredPolicies.Count;
                var actualUnusedIdsList = new List<int>();
                var groupings = unusedLogicalIds.GroupBy(l => l).ToList();
                foreach (var group in groupings)
                {
                    if (group.Key != null && group.Count() == numPolicies)
                    {
                        actualUnusedIdsList.Add(group.Key.Value);
                    }
                }
                EnableDisableModuleButtonsUsingPolicy(mainGrid, actualUnusedIdsList);
                break;
        }
    }

    /// <summary>
    /// Removes the tiles whose LogicalId is in the list and re-packs the rest; an empty list leaves
    /// the grid untouched.
    /// </summary>
    private static void EnableDisableModuleButtonsUsingPolicy(Grid mainGrid, List<int> unusedLogicalIds)
    {
        if (unusedLogicalIds.Count > 0)
        {
            var usedCustomImageButtons = new List<CustomImageButton>();
            var unUsedCustomImageButtons = new List<CustomImageButton>();
            foreach (var child in mainGrid.Children.ToList())
            {
                if (child.GetType() == typeof(CustomImageButton))
                {
                    var actualElement = (CustomImageButton)child;
                    // Convert.ToInt32 on a null LogicalId gives 0, so a tile without an id is
                    // removed only if 0 is in the list.
                    if (unusedLogicalIds.Contains(Convert.ToInt32(actualElement.LogicalId)))
                    {
                        //Copy custom image buttons to other library
                        usedCustomImageButtons.Add(actualElement);
                        //Remove from main main library
                        mainGrid.Children.Remove(actualElement);
                    }
                    else
                    {
                        unUsedCustomImageButtons.Add(actualElement);
                    }
                }
            }
            //Update row and column attribute of others and abut them on home page
            AbutCustomImageButtons(mainGrid, unUsedCustomImageButtons);
        }
    }
    
    
    /// <summary>
    /// The inverse filter: keeps only the tiles whose LogicalId is in the allowed list, removes all
    /// others, then re-packs the kept ones. An empty list changes nothing.
    /// </summary>
    static void EnableDisableModuleButtonsForNonBranchUser(Grid mainGrid, List<int> allowedModuleLogicalIds)
    {
        if (allowedModuleLogicalIds.Count > 0)
        {
            var usedCustomImageButtons = new List<CustomImageButton>();
            var unUsedCustomImageButtons = new List<CustomImageButton>();
            
            foreach (var child in mainGrid.Children.ToList())
            {
                if (child.GetType() == typeof(CustomImageButton))
                {
                    var actualElement = (CustomImageButton)child;
                    if (allowedModuleLogicalIds.Contains(Convert.ToInt32(actualElement.LogicalId)))
                    {
                        unUsedCustomImageButtons.Add(actualElement);
                    }
                    else
                    {
                        //Copy custom image buttons to other library
                        usedCustomImageButtons.Add(actualElement);
                        //Remove from main main library
                        mainGrid.Children.Remove(actualElement);
                    }
                }
            }
            //Update row and column attribute of others and abut them on home page
            AbutCustomImageButtons(mainGrid, unUsedCustomImageButtons);
        }
    }

    /// <summary>
    /// Re-packs the given tiles three per row, keeping their previous reading order. The order key
    /// is row * 3 + column, e.g. a tile at row 2, column 1 gets 7; the fifth tile in that order
    /// (ctr 4) lands at row 1, column 1.
    /// </summary>
    public static void AbutCustomImageButtons(Grid mainGrid, List<CustomImageButton> usedCustomImageButtons)
    {
        var tuples = usedCustomImageButtons
            .Select(c => Tuple.Create(Grid.GetRow(c) * 3 + Grid.GetColumn(c), c))
            .OrderBy(c => c.Item1).ToList();
            
        // Only the kept tiles are taken out and re-added, so the activity indicator, the blocker
        // layout and any other views stay in the grid.
        foreach (var item in tuples)
        {
            mainGrid.Children.Remove(item.Item2);
        }
        // Row definitions are rebuilt from scratch with one star-height row per three tiles, so 7
        // tiles give 3 equal rows.
        mainGrid.RowDefinitions.Clear();
        
        var ctr = 0;
        foreach (var item in tuples)
        {
            var newRow = ctr / 3;
            Grid.SetRow(item.Item2, newRow);
            Grid.SetColumn(item.Item2, ctr % 3);
                
            // A new row is added on the first tile of each row, when the row index reaches the
            // current row count.
            if (newRow == mainGrid.RowDefinitions.Count)
            {
                mainGrid.RowDefinitions.Add(new RowDefinition() {Height = new GridLength(1, GridUnitType.Star)});
            }

            // The tile is re-added after its Row and Column are set, so it appears at its new
            // cell.
            mainGrid.Children.Add(item.Item2);
                
            ctr++;
        }
    }
}
