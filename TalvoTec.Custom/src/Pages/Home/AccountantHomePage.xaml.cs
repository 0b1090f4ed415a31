/*
 * Serves as the home page for the accountant role, opening fee, voucher and leave-application
 * screens from tiles. Most tile handlers pass a matching Display method, whose parameters are a
 * branch id, branch name and branch count, to StaffRegistrationHelper.GetStaffBranchList along
 * with the current role and the tapped button. The Display methods query the server through
 * StaticReferences.HttpCommsObject with the stored JWT and then push the next page on Shell
 * navigation. On the first NavigatedTo the page adjusts its modules, loads notification status and
 * starts a timer that repeats the notification check on the main thread. FreezeUI and UnFreezeUI
 * toggle a blocking overlay with a spinner.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;

using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.Pages.SubPages;
using TalvoTec.Custom.Pages.SubPages.FeeVouchers;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee;
using Microsoft.AspNetCore.SignalR.Client;
using TalvoTec.Custom.ViewModels.FeeVoucher;
using TalvoTec.Custom.ModelViews;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using System.Collections.ObjectModel;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using Newtonsoft.Json;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using TalvoTec.Custom.ViewModels.FeeCollection;
using TalvoTec.Custom.Pages.FeeCollection;
using System.Net.Http;

namespace TalvoTec.Custom.Pages.Home;

public partial class AccountantHomePage : ContentPage, INotificationStatusHomePage, IFreezableView, IHomePage
{
    /// <summary>
    /// Built in the constructor with the single-callback Timer constructor, which leaves due time
    /// and period infinite, so it does not tick until Change is called on first navigation.
    /// </summary>
    public Timer? NotificationCheckingTimer { get ; set ; }

    /// <summary>
    /// In milliseconds and used as both due time and period, so 300000 means the first tick comes
    /// five minutes after first navigation and then every five minutes; changes only take effect if
    /// made before that first navigation.
    /// </summary>
    public int NotificationCheckTimerInterval { get; set; } = 300000;

    /// <summary>
    /// Guards one-time setup, so returning to this page later only refreshes
    /// StaticReferences.CurrentHomePage.
    /// </summary>
    private bool firstLoad = true;

    public AccountantHomePage()
    {
        InitializeComponent();

        NavigatedTo += AccountantHomePage_NavigatedTo;

        NotificationCheckingTimer = new Timer(ActionOnTimerTick);
    }

    /// <summary>
    /// Runs on every navigation to the page; only the setup inside the firstLoad block is limited
    /// to the first visit.
    /// </summary>
    private void AccountantHomePage_NavigatedTo(object? sender, NavigatedToEventArgs e)
    {
        StaticReferences.CurrentHomePage = this;

        if (firstLoad)
        {
            UpdateUIModulesTutorialStatus();

            UpdateUIModulesAccordingToPolicy();

            UpdateLocalNotificationStatus();

            // The status was just fetched by the previous call, so the timer waits a full interval
            // before its first check instead of firing at once.
            NotificationCheckingTimer.Change(NotificationCheckTimerInterval, NotificationCheckTimerInterval);

            firstLoad = false;
        }
    }

    private async void GradeFeeSetter_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayFeeSetterPage, StaticReferences.CurrentRole, (sender as CustomImageButton)!);
    }

    private async void FeePayment_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayFeeCollectionPage, StaticReferences.CurrentRole, (sender as CustomImageButton)!);
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }

    private async void GenerateVouchers_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayGenerateVouchersPage, StaticReferences.CurrentRole, (sender as CustomImageButton)!);
    }

    private async void ManageVouchers_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayManageVouchersPage, StaticReferences.CurrentRole, (sender as CustomImageButton)!);
    }

    private async void PrintVouchers_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayPrintVouchersPage, StaticReferences.CurrentRole, (sender as CustomImageButton)!);
    }

    /// <summary>
    /// Clears the tile's notification mark before opening the list, and borrows the static display
    /// method from AdministratorHomePage.
    /// </summary>
    private async void LeaveApplication_Tapped(object sender, EventArgs e)
    {
        (sender as CustomImageButton)!.DeIndicateNotification();
        await StaffRegistrationHelper.GetStaffBranchList(AdministratorHomePage.DisplayLeaveApplicationsPage, StaticReferences.CurrentRole, (sender as CustomImageButton)!);
    }

    private async void EditHistoryCustomButton_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayEditedVouchersPage, StaticReferences.CurrentRole, (sender as CustomImageButton)!);
    }

    private async void DeleteHistoryCustomButton_Tapped(object sender, EventArgs e)
    {
        await StaffRegistrationHelper.GetStaffBranchList(DisplayDeletedVouchersPage, StaticReferences.CurrentRole, (sender as CustomImageButton)!);
    }

    /// <summary>
    /// Asks how to load a voucher, prompts for its number, fetches it for the chosen branch and
    /// pushes a view page; the QR option only shows a notice.
    /// </summary>
    private async Task DisplayFeeCollectionPage(int branchId, string branchName, int numBranches)
    {
        string res;

        res = await Shell.Current.DisplayActionSheet("Load Voucher via", "Cancel", null, "QR Scan", "Voucher Number");

        // A dismissed action sheet gives null, so both null and the Cancel button end the flow.
        if (res == null || res == "Cancel")
        {
            return;
        }

        if(res == "QR Scan")
        {
            await Shell.Current.DisplayAlert("Information", "This mode will be added soon.", "Ok");
            return;
        }

        string? voucherNumber = await Shell.Current.DisplayPromptAsync("Enter Number", "Enter voucher number to load voucher", "Ok", "Cancel", null, -1, Keyboard.Numeric);

        // DisplayPromptAsync gives null when the prompt is cancelled.
        if(voucherNumber == null || voucherNumber == "Cancel")
        {
            return;
        }

        // Pressing Ok with an empty field gives an empty string, which is rejected here.
        if (string.IsNullOrEmpty(voucherNumber))
        {
            await Shell.Current.DisplayAlert("Number Needed", "Please enter a valid Fee voucher number.", "Ok");
            return;
        }

        // With branch 4 and number "1023" the request path is
        // "FeeVouchers/LoadVoucherViaNumber/4/1023"; the number is only checked for being
        // non-empty.
        GenericEntityDto<FeeVoucherDetailDTO> voucher = await StaticReferences.HttpCommsObject.GetEntity<FeeVoucherDetailDTO>("FeeVouchers/LoadVoucherViaNumber/" + branchId.ToString() + "/" + voucherNumber, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        // When no voucher comes back the method returns without showing any message.
        if(voucher.Object != null)
        {
            FeeVoucherModelViewPage feeVoucherModelViewPage = new FeeVoucherModelViewPage(voucher.Object);

            await Shell.Current.Navigation.PushAsync(feeVoucherModelViewPage);
        }
    }

    /// <summary>
    /// Fetches the branch's grades and maps each one to a FeeSetterGradeViewModel, copying its id,
    /// name, level and monthly fee, before pushing the fee setter page.
    /// </summary>
    private async Task DisplayFeeSetterPage(int branchId, string branchName, int numBranches)
    {
        GenericEntityDto<List<StaffGradeDTO>> grades = await StaticReferences.HttpCommsObject.GetEntity<List<StaffGradeDTO>>("Grades/GetGradesForFeeSetting/" + branchId.ToString(), StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (grades.Object == null)
        {
            await Shell.Current.DisplayAlert("System Error", "Please try again later.", "Ok");
            return;
        }

        FeeSetterPage feeSetterPage = new FeeSetterPage(new FeeSetterViewModel
        {
            BranchId = branchId,
            GradeFeeSetterList = grades.Object.Select(g => new FeeSetterGradeViewModel
            {
                ModelId = g.ModelId,
                Name = g.Name,
                GradeLevel = g.GradeLevel,
                MonthlyFee = g.MonthlyFee
            }).ToList()
        });

        await Shell.Current.Navigation.PushAsync(feeSetterPage);
    }

    /// <summary>
    /// Runs two server checks in order, monthly fees set for all grades and no pending request,
    /// before asking which target to generate vouchers for.
    /// </summary>
    private async Task DisplayGenerateVouchersPage(int branchId, string branchName, int numBranches)
    {
        HttpResponseMessage feeStatusCheckResp = await StaticReferences.HttpCommsObject.GetEntity("FeeVouchers/CheckGradeMonthlyFeeStatus/" + branchId.ToString(), StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        // Any non-success status is reported as missing monthly fees, whatever the actual cause.
        if (!feeStatusCheckResp.IsSuccessStatusCode)
        {
            await Application.Current.MainPage.DisplayAlert("Status Issue", "Please set monthly fee for all grades using the fee setter module before generating vouchers.", "Ok");
            return;
        }

        // The tuple is read as pending flag, items processed so far, total items and request type.
        GenericEntityDto<Tuple<bool, int, int, FeeVoucherPendingRequestType>> pendingStatus = await StaticReferences.HttpCommsObject.GetEntity<Tuple<bool, int, int, FeeVoucherPendingRequestType>>("FeeVouchers/CheckPendingGenerationRequestStatus/" + branchId.ToString(), StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if(pendingStatus.Object == null)
        {
            await Application.Current.MainPage.DisplayAlert("System Error", "Please try again later.", "Ok");
            return;
        }

        if(pendingStatus.Object.Item1)
        {
            // Any request type other than Generation is worded as a deletion.
            string requestName = pendingStatus.Object.Item4 == FeeVoucherPendingRequestType.Generation ? "generation" : "deletion";

            string requestVerbName = pendingStatus.Object.Item4 == FeeVoucherPendingRequestType.Generation ? "generated" : "deleted";

            // For a pending generation with Item2 120 and Item3 300 the message reads "120 out of
            // 300 have been generated so far."
            await Application.Current.MainPage.DisplayAlert("Task in Progress", "System is currently processing an earlier voucher " + requestName + " request."
                + $"\n{pendingStatus.Object.Item2} out of {pendingStatus.Object.Item3} have been {requestVerbName} so far.\nPlease try later.", "Ok");
            return;
        }

        string wholeSchool = "Whole School";
        string someGrades = "Some Grades";
        string someStudents = "Some Students";

        // The branches below compare the result against these same strings, so renaming an option
        // needs no other change.
        string[] options = [wholeSchool, someGrades, someStudents];

        string res = await Shell.Current.DisplayActionSheet("Choose Target", "Cancel", null, options);

        if (res == null || res == "Cancel")
        {
            return;
        }

        if (res == wholeSchool)
        {
            // The voucher date is the first day of the current month, so a run on the 17th yields
            // the 1st of that month; late penalty starts at zero and extra charges start empty.
            FeeVoucherGenerationDto feeVoucherGenerationDto = new FeeVoucherGenerationDto
            {
                BranchId = branchId,
                VoucherDate = new DateTime(DateTime.Now.Year, DateTime.Now.Date.Month, 1),
                LatePenalty = 0,
                AdditionalFeeCharges = new ObservableCollection<AdditionalFeeCharge>()
            };

            FeeVoucherOptionsStoryBoardPage feeVoucherCreationStoryBoardPage = new FeeVoucherOptionsStoryBoardPage(feeVoucherGenerationDto);

            // The options page loads its data before being pushed so it appears populated.
            await feeVoucherCreationStoryBoardPage.PreLoadData(null);

            await Shell.Current.Navigation.PushAsync(feeVoucherCreationStoryBoardPage);
        }
        else if (res == someGrades)
        {
            // The generic argument decides whether the creation page works on grades or on
            // students.
            await Shell.Current.Navigation.PushAsync(new FeeVoucherCreationStoryBoardPage<Grade>(branchId));
        }
        else if (res == someStudents)
        {
            await Shell.Current.Navigation.PushAsync(new FeeVoucherCreationStoryBoardPage<Student>(branchId));
        }
    }

    /// <summary>
    /// Opens the edited-voucher list with ModelId and GradeId of -1 and VoucherMonth "NA" in place
    /// of a chosen student, grade or month; the page is pushed only when LoadHostPageData returns
    /// true.
    /// </summary>
    private async Task DisplayEditedVouchersPage(int branchId, string branchName, int numBranches)
    {
        EditedFeeVoucherRegistrationViewModel vm = new EditedFeeVoucherRegistrationViewModel();

        vm.BranchId = branchId;

        vm.ModelName = "Student";
        vm.ModelId = -1;
        vm.ModelDisplayName = "Edited Vouchers";
        vm.VoucherMonth = "NA";
        vm.GradeId = -1;

        EditedFeeVoucherRegistrationAndInfoPage feeVoucherRegPage = new EditedFeeVoucherRegistrationAndInfoPage(vm);

        if (await feeVoucherRegPage.LoadHostPageData())
        {
            await Shell.Current.Navigation.PushAsync(feeVoucherRegPage);
        }
    }

    /// <summary>
    /// Same setup as the edited-voucher page, but for deleted vouchers.
    /// </summary>
    private async Task DisplayDeletedVouchersPage(int branchId, string branchName, int numBranches)
    {
        DeletedFeeVoucherRegistrationViewModel vm = new DeletedFeeVoucherRegistrationViewModel();

        vm.BranchId = branchId;

        vm.ModelName = "Student";
        vm.ModelId = -1;
        vm.ModelDisplayName = "Deleted Vouchers";
        vm.VoucherMonth = "NA";
        vm.GradeId = -1;

        DeletedFeeVoucherRegistrationAndInfoPage feeVoucherRegPage = new DeletedFeeVoucherRegistrationAndInfoPage(vm);

        if (await feeVoucherRegPage.LoadHostPageData())
        {
            await Shell.Current.Navigation.PushAsync(feeVoucherRegPage);
        }
    }

    /// <summary>
    /// Asks for a category and then a grade, then either a student of that grade or a voucher month
    /// for the grade; a null answer at any step ends the flow.
    /// </summary>
    private async Task DisplayManageVouchersPage(int branchId, string branchName, int numBranches)
    {
        string res = await Shell.Current.DisplayActionSheet("Choose Category", "Cancel", null, "Student Vouchers", "Grade Vouchers");

        if (res == null || res == "Cancel")
        {
            return;
        }

        // The grade is chosen for both categories: for student vouchers it limits the student
        // list, and its id becomes GradeId in both cases.
        GradeDTO grade = await StaffRegistrationHelper.PresentGradeOptions(branchId);

        if (grade == null)
        {
            return;
        }

        FeeVoucherRegistrationViewModel vm = new FeeVoucherRegistrationViewModel();

        vm.BranchId = branchId;

        if (res == "Student Vouchers")
        {
            StudentInfoDTO? student = await StaffRegistrationHelper.PresentStudentOptionsForTargetGrade(grade.ModelId);
            if (student == null)
            {
                return;
            }
            vm.ModelName = "Student";
            vm.ModelId = student.ModelId;
            vm.ModelDisplayName = student.Name;
            vm.GradeMonthlyFee = student.MonthlyFee;
            vm.VoucherMonth = "NA";
        }
        else
        {
            vm.ModelName = "Grade";
            vm.ModelId = grade.ModelId;
            vm.ModelDisplayName = grade.Name;
            // For grade 7 the path ends in "/Grade/7" after the current role, and the returned
            // date string becomes the voucher month.
            string? date = await StaffRegistrationHelper.FetchAndDisplayDates("FeeVouchers/GetFeeVouchersDateRangeForRoleWithCounts/" + StaticReferences.CurrentRole + "/" + vm.ModelName + "/" + vm.ModelId, "Fee Voucher");
            if (date == null)
            {
                return;
            }
            vm.VoucherMonth = date;
        }

        vm.GradeId = grade.ModelId;

        FeeVoucherRegistrationAndInfoPage feeVoucherRegPage = new FeeVoucherRegistrationAndInfoPage(vm);

        if (await feeVoucherRegPage.LoadHostPageData())
        {
            await Shell.Current.Navigation.PushAsync(feeVoucherRegPage);
        }
    }

    /// <summary>
    /// Whole School goes straight to the month choice with the branch id as the only id; the other
    /// options first open a selection page whose ModelsSelected event leads to the month choice.
    /// </summary>
    private async Task DisplayPrintVouchersPage(int branchId, string branchName, int numBranches)
    {
        string res = await Shell.Current.DisplayActionSheet("Choose Print Options", "Cancel", null, "Whole School", "Some Students", "Some Grades");

        if (res == null || res == "Cancel")
        {
            return;
        }

        List<int> modelIds = new List<int>();

        string modelName = null;

        if (res == "Whole School")
        {
            modelIds.Add(branchId);
            modelName = "WholeSchool";

            await DisplayMonthsAndPrintWhenSelected(modelIds, modelName, branchId);
            return;
        }

        GenericModelSelectionPage modelSelectionPage = null;

        if (res == "Some Students")
        {
            // The generic type decides whether students or grades are listed for selection.
            modelSelectionPage = new FeeVoucherModelSelectionPage<StudentVoucherPrint>(null, 0, branchId, StaticReferences.CurrentRole);
            modelName = "Student";
        }
        else
        {
            modelSelectionPage = new FeeVoucherModelSelectionPage<GradeVoucherPrint>(null, 0, branchId, StaticReferences.CurrentRole);
            modelName = "Grade";
        }

        // Subscribed before the page is pushed so the selection is caught; SelectedModelIds is
        // '#'-separated, so "3#8#12" becomes [3, 8, 12].
        modelSelectionPage.ModelsSelected += async (a,b) =>
        {
            modelIds = modelSelectionPage.SelectedModelIds.Split("#").Select(s=>Convert.ToInt32(s)).ToList();
            await DisplayMonthsAndPrintWhenSelected(modelIds, modelName, branchId);
        };


        // Models are loaded before the push so the list is filled when the page shows.
        await modelSelectionPage.LoadModels(true);

        await Shell.Current.Navigation.PushAsync(modelSelectionPage);
    }

    /// <summary>
    /// Posts the ids to get months that already have vouchers, lets the user pick one, posts a
    /// print request for that month and opens the returned location in an external browser;
    /// non-success responses end the flow with no message.
    /// </summary>
    private static async Task DisplayMonthsAndPrintWhenSelected(List<int> modelIds, string modelName, int branchId)
    {
        HttpResponseMessage response = await StaticReferences.HttpCommsObject.PostEntity(modelIds, "FeeVouchers/GetExistingFeeVouchersDateRange/" + modelName, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (response.IsSuccessStatusCode)
        {
            string jsonStr = await response.Content.ReadAsStringAsync();

            List<string> options = JsonConvert.DeserializeObject<List<string>>(jsonStr);

            string res = await Shell.Current.DisplayActionSheet("Choose Voucher Month", "Cancel", null, options.ToArray());

            if (res == null || res == "Cancel")
            {
                return;
            }

            // For branch 4, model "Grade" and a chosen month string M, the path is
            // "Schools/PrintMultipleFeeVouchers/4/Grade/M", with the ids in the body.
            HttpResponseMessage printResult = await StaticReferences.HttpCommsObject.PostEntity(modelIds, "Schools/PrintMultipleFeeVouchers/" + branchId + "/" + modelName + "/" + res, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            if (printResult.IsSuccessStatusCode)
            {
                string strR = await printResult.Content.ReadAsStringAsync();

                TempLocationDTO tempLocationDTO = JsonConvert.DeserializeObject<TempLocationDTO>(strR);

                // Only a deserialized location opens the browser, using its Data value.
                if (tempLocationDTO != null)
                {
                    await AppUtilities.OpenRemoteFileInExternalBrowser(tempLocationDTO.Data);
                }
            }
        }
    }

    /// <summary>
    /// Delegates to the shared AdministratorHomePage helper, which works over this page's mainGrid.
    /// </summary>
    public void UpdateUIModulesTutorialStatus()
    {
        AdministratorHomePage.UpdateTutorialStatus(mainGrid!);
    }

    public virtual void UpdateUIModulesAccordingToPolicy()
    {
        // Passes "Accountant" as the role to the shared helper that removes modules from mainGrid;
        // virtual, so a derived page can apply its own policy.
        AdministratorHomePage.RemoveUnusedModules(mainGrid, "Accountant");
    }

    public async void UpdateLocalNotificationStatus()
    {
        // Async void, so callers cannot await it and exceptions are not returned to them; it
        // checks LeaveApplication status with the "Teacher" key and marks the leave tile.
        await NotificationHelper.GetNotificationStatus<LeaveApplication>("Teacher", LeaveApplicationCustomButton);
    }

    /// <summary>
    /// Timer callbacks run on a thread-pool thread, so the check is moved to the main thread
    /// because it updates a UI control.
    /// </summary>
    public void ActionOnTimerTick(object? timer)
    {
        MainThread.BeginInvokeOnMainThread(() => UpdateLocalNotificationStatus());
    }

    /// <summary>
    /// Shows the overlay and starts the spinner; UnFreezeUI reverses both, so calls need to be
    /// paired.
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
}
