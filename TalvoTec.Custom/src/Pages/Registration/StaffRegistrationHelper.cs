/*
 * Static helpers that fetch lists from the server through StaticReferences.HttpCommsObject,
 * passing the main account's JWT on every request, then let the user pick one item and return it.
 * Most pickers show a Shell action sheet and key a dictionary by the same display strings they
 * show, so the chosen string maps straight back to its object; null or default comes back on
 * Cancel or a failed fetch. GetStaffBranchList instead may push a modal picker and keeps
 * branchList, branchPickerPopup and branchFinalizationDel in static fields that its Popped handler
 * reads later, so overlapping calls share that state. GetTermAndGradeOptionForSchoolResult chains
 * two pickers: term first, then grade.
 */
using ClientLibrariesNET;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels.StaffViewModels;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Result;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable;
using System.Globalization;
using System.Net;

namespace TalvoTec.Custom.Pages.Registration;

public static class StaffRegistrationHelper
{
    /// <summary>
    /// Supplies the label text shown for each item in IndexAndPresentOptionsFromList.
    /// </summary>
    public delegate string ChoiceLabel<T>(T s);

    /// <summary>
    /// Set by GetStaffBranchList and called later from the popup's Popped handler, so a newer call
    /// replaces the callback that any still-open popup will use.
    /// </summary>
    static BranchFinalizationDel branchFinalizationDel;

    /// <summary>
    /// Fetches the branch's teachers and shows them as a numbered sheet. The alert shows only when
    /// the fetch or branch lookup gives null; an empty list still opens a sheet with no options.
    /// </summary>
    public static async Task<StaffDTO> PresentStaffMemberOptions(int branchId, string staffRole)
    {
        var staffList = await GetStaffMembersForBranch(branchId, "Teacher");

        if (staffList == null)
        {
            await Microsoft.Maui.Controls.Shell.Current.DisplayAlert("Missing Staff", "No teachers found.", "Ok");
            return null;
        }

        return await IndexAndPresentOptionsFromList(staffList, (StaffDTO s) => s.FullName, "Member");
    }

    /// <summary>
    /// Numbers the items from 1 and prefixes each label with its number, so two items with the same
    /// label still get distinct keys. For example, [Ana, Ben] gives "1.) Ana" and "2.) Ben". Cancel
    /// returns default(T), which is null for the DTO types used here.
    /// </summary>
    private async static Task<T> IndexAndPresentOptionsFromList<T>(List<T> staffList, ChoiceLabel<T> del, string title)
    {
        int sn = 1;
        // ToList runs the Select at once, so the captured counter advances exactly once per item
        // and yields 1..n in list order for the Zip below.
        var numberList = staffList.Select(s => sn++).ToList();

        var options = staffList.Zip(
            numberList,
            (staff, sno) => new Tuple<int, T>(sno, staff)).ToDictionary(
            s => s.Item1.ToString() + ".) " + del(s.Item2));

        var choice = await Microsoft.Maui.Controls.Shell.Current.DisplayActionSheet(
        "Choose " + title, "Cancel", null, options.Keys.ToArray());

        // DisplayActionSheet gives null when the sheet is dismissed and "Cancel" when its cancel
        // button is pressed.
        if (choice is null || choice == "Cancel") return default(T);

        return options[choice].Item2;
    }

    /// <summary>
    /// The endpoint returns staff grouped by branch, and only the group whose BranchId matches is
    /// used. A null role keeps every member; otherwise only that role is kept. DistinctBy keeps the
    /// first entry per UserId. Null comes back when the response has no object or the branch is
    /// absent.
    /// </summary>
    public static async Task<List<StaffDTO>> GetStaffMembersForBranch(int branchId, string? staffRole)
    {
        var retVal = await StaticReferences.HttpCommsObject.GetEntity<MultiBranchStaffInfoDTO>("StaffMembers/GetStaffDetailsForAdministratorUsingBranchId/" + branchId, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (retVal.Object is not null)
        {
            var branchInfo = retVal.Object.Branches.Where(b => b.BranchId == branchId).FirstOrDefault();
            if (branchInfo is not null)
            {
                if (staffRole is null) return branchInfo.StaffList.DistinctBy(s => s.UserId).ToList();
                return branchInfo.StaffList.Where(s => s.Role == staffRole).DistinctBy(s => s.UserId).ToList();
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null on any non-OK status, otherwise the number of branches. With one branch the
    /// module check and callback run inline. With several, the modal is pushed and the count
    /// returns right away, before the user chooses, and the callback runs later from Popped. With
    /// zero nothing else happens and 0 comes back.
    /// </summary>
    public static async Task<int?> GetStaffBranchList(BranchFinalizationDel Del, string StaffRole, CustomImageButton? sender)
    {
        // Each exit path below calls StopAnimation, so the button does not keep animating after an
        // early return.
        sender?.StartAnimation();

        branchFinalizationDel = Del;

        var resBranchOptions = await StaticReferences.HttpCommsObject.GetEntity<List<Tuple<int, string>>>("StaffMembers/GetBranchesForStaffMember/" + StaffRole, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (resBranchOptions.StatusCode != HttpStatusCode.OK) { sender?.StopAnimation(); return null; }

        // Kept in a static field so the Popped handler can still index it after this method has
        // returned.
        branchList = resBranchOptions.Object;

        if (branchList.Count > 1)
        {
            branchPickerPopup = new CustomPickerPopupPage(branchList.Select(o => o.Item2).ToList(), "What Branch is this for?", "Choose a Branch");

            // The handler is attached once per popup instance, and it reads the static fields
            // rather than locals.
            branchPickerPopup.Popped += async (object? sender2, EventArgs e) =>
            {
                // Does nothing if the shared popup field has been cleared by the time the modal
                // closes.
                if (branchPickerPopup == null) return;

                sender?.StartAnimation();

                // SelectedIndex lines up with branchList because the picker items were built from
                // branchList in the same order.
                var SelectedBranchId = branchList[branchPickerPopup.SelectedIndex].Item1;

                // The sender's LogicalId, converted to an int, is the second argument of the
                // per-branch enable check; a disabled branch shows an alert and skips the
                // callback.
                if (!StaticReferences.IsModuleEnabledForBranch(SelectedBranchId, Convert.ToInt32(sender.LogicalId)))
                {
                    await Microsoft.Maui.Controls.Shell.Current.DisplayAlert("Unsupported Module", "This module is not supported by this school branch.", "Ok");
                    sender?.StopAnimation();

                    return;
                }

                // The current branch is updated before the callback runs, so the callback already
                // sees the chosen branch.
                StaticReferences.UpdateCurrentBranchInfo(SelectedBranchId);

                // The branch count is passed so the callback can tell a real choice from a single
                // automatic branch.
                await branchFinalizationDel(SelectedBranchId, branchPickerPopup.SelectedItem, branchList.Count);
                sender?.StopAnimation();
                return;
            };

            await Microsoft.Maui.Controls.Shell.Current.Navigation.PushModalAsync(branchPickerPopup);
        }
        else if (branchList.Count == 1)
        {
            var SelectedBranchId = branchList[0].Item1;

            // With one branch the user is not asked; its name comes from the tuple instead of the
            // picker.
            if (StaticReferences.IsModuleEnabledForBranch(SelectedBranchId, Convert.ToInt32(sender.LogicalId)))
            {
                StaticReferences.UpdateCurrentBranchInfo(SelectedBranchId);

                await branchFinalizationDel(SelectedBranchId, branchList[0].Item2, branchList.Count);
            }
            else
            {
                await Microsoft.Maui.Controls.Shell.Current.DisplayAlert("Unsupported Module", "This module is not supported by this school branch.", "Ok");

            }
        }

        // In the several-branch case this runs just after the modal is pushed; the Popped handler
        // starts and stops the animation again itself.
        sender?.StopAnimation();
        return branchList.Count;
    }

    public static async Task<StudentInfoDTO> PresentBranchStudentOptions(int branchId, string role)
    {
        // Passes -1 as the model id, so the request path reads
        // "StaffMembers/GetStudentsForBranch/-1/{branchId}/{role}".
        var studentList = await GetBranchStudents(-1, branchId, role);
        if (studentList == null) return null;
        return await CreateAndPresentOptionsFromStudentList(studentList);
    }

    /// <summary>
    /// Path segments are joined in the order modelId, branchId, role. Null comes back when the
    /// response carries no object.
    /// </summary>
    public static async Task<List<StudentInfoDTO>> GetBranchStudents(int modelId, int branchId, string role)
    {
        var res = await StaticReferences.HttpCommsObject.GetEntity<List<StudentInfoDTO>>("StaffMembers/GetStudentsForBranch/" + modelId + "/" + branchId + "/" + role, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (res.Object != null) return res.Object;

        return null;
    }

    public static async Task<List<StaffGradeDTO>> GetStaffGrades(int modelId, int branchId, string role)
    {
        var res = await StaticReferences.HttpCommsObject.GetEntity<List<StaffGradeDTO>>("StaffMembers/GetGradesForStaffMember/" + modelId + "/" + branchId + "/" + role, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (res.Object != null) return res.Object;

        return null;
    }

    /// <summary>
    /// Only the "Teacher" role loads grades; any other role, or a failed grade fetch, gives null.
    /// The page's PreLoadData is awaited before it is returned, so callers get a page whose data
    /// load has finished.
    /// </summary>
    public static async Task<StaffGradesModelViewPage> GetStaffGradesPage(int modelId, int branchId, string role, string staffFullName = null)
    {
        List<StaffGradeDTO> staffGradeList = null;

        if (role== "Teacher")
        {
            staffGradeList = await GetStaffGrades(modelId, branchId, role);

            if(staffGradeList != null)
            {
                StaffGradesDetailsViewModel model = new StaffGradesDetailsViewModel(modelId, role, staffFullName, staffGradeList);
                StaffGradesModelViewPage staffGradesDetailPage = new StaffGradesModelViewPage(model);

                await staffGradesDetailPage.PreLoadData();

                return staffGradesDetailPage;
            }
        }

        return null;
    }

    /// <summary>
    /// An invalid number returns silently with no alert. One SMS per role entry is sent in
    /// sequence, each naming the role and its AuthCode. The confirmation alert then shows even when
    /// the list is empty.
    /// </summary>
    public static async Task SendAuthCodeViaSmsToStaffMember(string contactNumber, List<StaffDTO> staffRoleInfo)
    {
        if (!AppHelper.IsValidPhoneNumber(contactNumber)) return;

        foreach (var r in staffRoleInfo)
        {
            await AuthenticationHelper.SendMessageToDestination("Your " + AppConfig.AppDisplayName + " " + r.DisplayRoleName + " Number is " + r.AuthCode, contactNumber);
        }

        await Microsoft.Maui.Controls.Shell.Current.DisplayAlert("Message(s) Sent", "SMS message(s) sent to the Staff Member with their Registration Code(s).", "Ok");
        return;
    }

    public static async Task<Enum> PresentEnumTypeOptions(Type enumType, string titlePhrase)
    {
        // Distinct: an alias (ClassResultType.Individual = Term) is one option, not a repeated key.
        var list = Enum.GetValues(enumType).Cast<Enum>().Distinct().ToList();

        // Keys are display names, so two distinct values with the same display name would make
        // ToDictionary throw.
        var enumChoiceDictionary = list.ToDictionary(
            t => AppEnums.GetDisplayNameFromEnumValue(t));

        // Options appear in the order Enum.GetValues returns them, after duplicates are removed.
        var choice = await Microsoft.Maui.Controls.Shell.Current.DisplayActionSheet(
        "Choose " + titlePhrase, "Cancel", null, list.Select(tc => AppEnums.GetDisplayNameFromEnumValue(tc)).ToArray());

        if (choice is null || choice == "Cancel") return null;

        return enumChoiceDictionary[choice];
    }

    /// <summary>
    /// Shared between GetStaffBranchList and its Popped handler; each call overwrites them.
    /// </summary>
    private static List<Tuple<int, string>> branchList = null;
    private static CustomPickerPopupPage branchPickerPopup = null;

    /// <summary>
    /// Looks up the branch's app policies and offers their term types. The suffix is appended
    /// straight to "Choose Term", so any spacing must be in the suffix.
    /// </summary>
    public static async Task<SchoolTermNumber?> PresentDynamicTermOptions(int branchId, string suffix = "")
    {
        return await ShowDisplayOptionsForTerms(StaticReferences.CurrentBranchAppPolicies[branchId].TermTypeForBranches, suffix);
    }

    /// <summary>
    /// A null list shows an error alert and returns null; the labels shown are the DisplayName
    /// values, which must be unique.
    /// </summary>
    private static async Task<SchoolTermNumber?> ShowDisplayOptionsForTerms(List<TermTypeForBranch>? termChoices, string suffix)
    {
        if (termChoices == null)
        {
            await Microsoft.Maui.Controls.Shell.Current.DisplayAlert("System Error", "Term Options are not available at the moment. Please try again later", "Ok");
            return null;
        }

        var termChoiceDictionary = termChoices.ToDictionary(
           t => t.DisplayName);

        var choice = await Microsoft.Maui.Controls.Shell.Current.DisplayActionSheet(
        "Choose Term" + suffix, "Cancel", null, termChoiceDictionary.Keys.ToArray());

        if (choice is null || choice == "Cancel") return null;

        TermTypeForBranch choiceInfo = termChoiceDictionary[choice];

        return choiceInfo.SchoolTerm;
    }

    /// <summary>
    /// Grade picking with a fixed FirstTerm and a filter of 0.
    /// </summary>
    public static async Task<GradeDTO> PresentGradeOptions(int branchId)
    {
        return await PresentGradeOptionsForTermResult(branchId, SchoolTermNumber.FirstTerm, 0);
    }

    /// <summary>
    /// A fetch that returns no object shows a generic error alert; category names double as keys
    /// and must be unique.
    /// </summary>
    public static async Task<ResultCategoryDto> PresentResultCategoryOptions(int gradeId)
    {
        var resCat = await StaticReferences.HttpCommsObject.GetEntity<List<ResultCategoryDto>>("SubjectResults/GetResultCategories/" + gradeId, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (resCat.Object is null)
        {
            await Microsoft.Maui.Controls.Shell.Current.DisplayAlert("System Error", "Please try again later.", "Ok");
            return null;
        }

        var resCategory = resCat.Object;

        var resCategoryDictionary = resCategory.ToDictionary(
            g => g.Name);

        var choice = await Microsoft.Maui.Controls.Shell.Current.DisplayActionSheet(
        "Choose Category", "Cancel", null, resCategory.Select(g => g.Name).ToArray());

        if (choice is null || choice == "Cancel") return null;

        return resCategoryDictionary[choice];
    }

    /// <summary>
    /// Encodes the choice as an int: 0 for cancel or dismiss, 1 for Normal, 2 for Analytics.
    /// </summary>
    public static async Task<int> PresentNormalModeVsAnalyticsModeOptions()
    {
        var choice = await Microsoft.Maui.Controls.Shell.Current.DisplayActionSheet(
         "Choose Mode", "Cancel", null, "Normal", "Analytics");

        if (choice is null || choice == "Cancel") return 0;
        else if (choice == "Normal") return 1;

        return 2;
    }

    /// <summary>
    /// Each tuple holds a label and a count. A nonzero count is appended for display, for example
    /// ("Jan", 3) shows as "Jan ( 3 )", while a zero count shows the bare label. The chosen entry
    /// is mapped back by index, so the bare Item1 is returned. A failed fetch returns null
    /// silently; an empty list shows a "No Records" alert first.
    /// </summary>
    public static async Task<string> FetchAndDisplayDates(string url, string modelName)
    {
        var dateRes = await StaticReferences.HttpCommsObject.GetEntity<List<Tuple<string, int>>>(url, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (dateRes.Object == null) return null;

        if (dateRes.Object.Count == 0)
        {
            await Microsoft.Maui.Controls.Shell.Current.DisplayAlert("No Records", "No " + modelName + "s found.", "Ok");
            return null;
        }

        var choices = dateRes.Object.Select(o =>
        {
            var retVal = o.Item1;

            if (o.Item2 != 0) retVal += " ( " + o.Item2 + " )";

            return retVal;
        }).ToList();

        // This sheet is shown on Application.Current.MainPage, unlike the other pickers here,
        // which use Shell.Current.
        var choice = await Application.Current.MainPage.DisplayActionSheet("Choose Date", "Cancel", null, choices.ToArray());

        if (choice == null || choice == "Cancel") return null;

        // IndexOf returns the first match, so two identical display strings both resolve to the
        // earlier entry.
        int indexPage = choices.IndexOf(choice);

        choice = dateRes.Object[indexPage].Item1;

        return choice;
    }

    /// <summary>
    /// A public mutable field initialised from AppConfig.MonthYearFormat; MonthToDate parses with
    /// it, so any change affects every later parse.
    /// </summary>
    public static string MonthFormat = AppConfig.MonthYearFormat;

    public static DateTime MonthToDate(string dateTime)
    {
        // ParseExact with the invariant culture throws FormatException when the text does not
        // match MonthFormat exactly.
        return DateTime.ParseExact(dateTime, MonthFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Builds a list of (month number, month name) pairs, with names from January 1 of the current
    /// year formatted as "MMMM" in the current culture. Excluded numbers are skipped. For example,
    /// excluding [2] gives (1, January), (3, March) and so on. The whole tuple is returned.
    /// </summary>
    public static async Task<Tuple<int, string>> PresentMonthlyOptions(List<int> monthsToExclude = null)
    {
        var Current = DateTime.Now;
        var StartOfThisYear = new DateTime(Current.Year, 1, 1);

        List<Tuple<int, string>> results = new List<Tuple<int, string>>();

        for (var i = 1; i <= 12; i++)
        {
            if (monthsToExclude is null || !monthsToExclude.Contains(i))
            {
                results.Add(Tuple.Create(i, StartOfThisYear.ToString("MMMM")));
            }
            // The date advances on every pass, even when a month is skipped, so names stay aligned
            // with their numbers.
            StartOfThisYear = StartOfThisYear.AddMonths(1);
        }

        var monthsDictionary = results.ToDictionary(
                t => t.Item2);

        var choice = await Microsoft.Maui.Controls.Shell.Current.DisplayActionSheet(
        "Choose Month", "Cancel", null, monthsDictionary.Keys.ToArray());

        if (choice is null || choice == "Cancel") return null;

        return monthsDictionary[choice];
    }

    /// <summary>
    /// Loads the students of one grade and reuses the numbered student sheet; null comes back when
    /// the fetch yields nothing.
    /// </summary>
    public static async Task<StudentInfoDTO> PresentStudentOptionsForTargetGrade(int gradeId)
    {
        var res = await StaticReferences.HttpCommsObject.GetEntity<List<StudentInfoDTO>>("Analytics/GetStudentsForGrade/" + gradeId, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (res.Object == null) return null;

        return await CreateAndPresentOptionsFromStudentList(res.Object);
    }

    private static async Task<StudentInfoDTO> CreateAndPresentOptionsFromStudentList(List<StudentInfoDTO> studentDtos)
    {
        return await IndexAndPresentOptionsFromList(studentDtos, (StudentInfoDTO s) => s.Name, "Student");
    }

    public static async Task<GradeDTO> PresentGradeOptionsForTermResult(int branchId, SchoolTermNumber? termChoiceEnum, int filterResults)
    {
        // A null term turns into an empty path segment, so the path becomes
        // ".../{branchId}/{role}//{filter}". The response carries subjects and grades, but only
        // the grades are offered.
        var resTermOptions = await StaticReferences.HttpCommsObject.GetEntity<Tuple<List<SubjectDTO>, List<GradeDTO>>>("ClassResults/GetGradesAndSubjectOption/" + branchId + "/" + StaticReferences.CurrentRole + "/" + termChoiceEnum + "/" + filterResults, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (resTermOptions.Object == null) return null;

        var subjects = resTermOptions.Object.Item1;
        var grades = resTermOptions.Object.Item2;

        var gradeDictionary = grades.ToDictionary(
                g => g.Name);

        var subjectDictionary = subjects.ToDictionary(
                g => g.Name);

        var gradeChoice = await Microsoft.Maui.Controls.Shell.Current.DisplayActionSheet(
            "Choose Grade", "Cancel", null, grades.Select(g => g.Name).ToArray());

        if (gradeChoice is null || gradeChoice == "Cancel") return null;

        return gradeDictionary[gradeChoice];
    }

    /// <summary>
    /// Returns null if either step is cancelled, so callers get both values or neither.
    /// </summary>
    public static async Task<Tuple<SchoolTermNumber?, GradeDTO>> GetTermAndGradeOptionForSchoolResult(int branchId, int filterResults)
    {
        var termChoiceEnum = await PresentDynamicTermOptions(branchId);

        if (!termChoiceEnum.HasValue) return null;

        GradeDTO grade = await PresentGradeOptionsForTermResult(branchId, termChoiceEnum, filterResults);

        if (grade == null) return null;

        return Tuple.Create(termChoiceEnum, grade);
    }

    /// <summary>
    /// Reorders the periods from row-major to column-major for a grid that is span columns wide.
    /// For example, five items with span 2 yield indices 0,2,4,1,3. A span of 0 or less yields an
    /// empty list.
    /// </summary>
    public static List<TimeTablePeriodDto> RearrangePeriodListForLayout(List<TimeTablePeriodDto> inputList, int span)
    {
        int spanCount = span;
        var result = new List<TimeTablePeriodDto>();

        // Iterate over each column and collect elements in column-major order
        for (int col = 0; col < spanCount; col++)
        {
            for (int i = col; i < inputList.Count; i += spanCount)
            {
                result.Add(inputList[i]);
            }
        }

        return result;
    }


    public static async Task<SubjectDTO> PresentSubjectOptionsUsingResultCategoryForTermResult(int _gradeId, SchoolTermNumber? _term, int? resultCategoryId, int? monthChoice)
    {
        // A null term, category or month becomes an empty segment in the request path.
        var res = await StaticReferences.HttpCommsObject.GetEntity<List<SubjectDTO>>("ClassResults/GetSubjectOptionByResultCategory/" + _gradeId + "/" + StaticReferences.CurrentRole + "/" + _term + "/" + resultCategoryId + "/" + monthChoice, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        return await PresentSubjects(res);
    }

    public static async Task<SubjectDTO> PresentSubjectOptionsForTermResult(int _gradeId, SchoolTermNumber? _term, int filterResults)
    {
        var res = await StaticReferences.HttpCommsObject.GetEntity<List<SubjectDTO>>("ClassResults/GetSubjectOption/" + _gradeId + "/" + StaticReferences.CurrentRole + "/" + _term + "/" + filterResults, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        return await PresentSubjects(res);
    }

    /// <summary>
    /// Shared by both subject pickers. A null object gives null, and subject names serve as keys,
    /// so they must be unique.
    /// </summary>
    private static async Task<SubjectDTO> PresentSubjects(GenericEntityDto<List<SubjectDTO>> res)
    {
        if (res.Object == null) return null;

        var subjects = res.Object;

        var subjectDictionary = subjects.ToDictionary(g => g.Name);

        var subjectChoice = await Microsoft.Maui.Controls.Shell.Current.DisplayActionSheet(
        "Choose Subject", "Cancel", null, subjects.Select(s => s.Name).ToArray());

        if (subjectChoice is null || subjectChoice == "Cancel") return null;

        return subjectDictionary[subjectChoice];
    }
};
