/*
 * Static helpers for student screens: fetching students and parents from "Students/..." endpoints
 * with the main account's JWT, letting a parent pick a student and term through action sheets,
 * refreshing list view-model collections, texting a registration code, opening a read-only
 * assessment history page and summing fraction marks. Picking chains
 * GetStudentAndTermOptionForSchoolResult to PresentStudentOptionsForParent to
 * GetAllStudentsForParent, then asks for a term for the student's branch. A cancelled prompt or a
 * response with no object ends the chain with null.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.Pages.SubPages;

using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;

using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.Interfaces;

using System.Collections.ObjectModel;
using System.Text.Json;

using StaticReferences = TalvoTec.Custom.AccountTemplates.StaticReferences;


namespace TalvoTec.Custom.Helpers;

public class StudentHelper
{
    public static string MinifyGradeName(string gradeName)
    {
        // For example, "Grade 10 - A" becomes "Grade10A"; other characters are kept.
        return gradeName.Replace(" ", "").Replace("-", ""); // It is almost a guarantee that only a space or a dash will appear in a grade name
    }

    public static async Task<List<Tuple<int, string>>?> GetAllParentDetailsForStudent(int studentId)
    {
        var searchResult = await StaticReferences.HttpCommsObject.GetEntity<List<Tuple<int, string>>>("Students/GetAllParentsOfStudent/" + studentId, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        if (searchResult.Object == null) return null;
        return searchResult.Object;
    }

    public static async Task<List<Student>?> GetAllStudentsForParent()
    {
        var result = await StaticReferences.HttpCommsObject.GetEntity<List<Student>>("Students/GetAllStudentsForParent", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        if (result.Object == null) return null;
        return result.Object;
    }

    /// <summary>
    /// Returns (term, grade, branch id, student id, full name) for the student the parent picks.
    /// With returnStudentOptionsOnly the term prompt is skipped and the term is null; otherwise
    /// cancelling the term prompt returns null. GradeId, Grade and PersonalDetail must be set on
    /// the student, as they are dereferenced with the null-forgiving operator.
    /// </summary>
    public static async Task<Tuple<SchoolTermNumber?, GradeDTO, int, int, string>?> GetStudentAndTermOptionForSchoolResult(bool returnStudentOptionsOnly = false)
    {
        var student = await PresentStudentOptionsForParent();
        if (student == null) return null;
        if (returnStudentOptionsOnly) return Tuple.Create<SchoolTermNumber?, GradeDTO, int, int, string>(default, new GradeDTO() { ModelId = student.GradeId!.Value, Name = student.Grade!.Name }, student.Grade!.BranchId, student.Id, student.PersonalDetail!.FullName);

        var termNumber = await StaffRegistrationHelper.PresentDynamicTermOptions(student.Grade!.BranchId, "");
        if (!termNumber.HasValue) return null;
        return Tuple.Create(termNumber, new GradeDTO() { ModelId = student.GradeId!.Value, Name = student.Grade!.Name }, student.Grade!.BranchId, student.Id, student.PersonalDetail!.FullName);
    }

    public static async Task<Student?> PresentStudentOptionsForParent()
    {
        var students = await GetAllStudentsForParent();
        if (students == null || students.Count == 0)
        {
            return null;
        }
        // The action sheet returns the chosen label text, so full names key the lookup; they must
        // be unique, since ToDictionary throws on a duplicate key.
        var dictionary = students.ToDictionary(g => g.PersonalDetail!.FullName, g => g);

        string? result = await Shell.Current.DisplayActionSheet("Choose Student", "Cancel", null, students.Select(g => g.PersonalDetail!.FullName).ToArray());

        // A dismissed sheet can give null and the cancel button gives "Cancel"; both mean no
        // student.
        if (result == null || result == "Cancel") return null;
        return dictionary[result];
    }

    /// <summary>
    /// Fetches "Students/" plus endPoint as a list of T, maps each item through Del, drops those
    /// mapped to null, sorts by Description and hands the list to AppHelper.RefreshCollection.
    /// </summary>
    public static async Task GetStudentsForThisRole<T>(string endPoint, ObservableCollection<ListInfoAppViewModel> modelsCollection, ListModelDel<T> Del,
        string? JWT)
    {
        GenericEntityDto<List<T>> result = await TalvoTec.Custom.AccountTemplates.StaticReferences.HttpCommsObject.GetEntity<List<T>>("Students/" + endPoint, JWT);

        // When the response has no object, the collection is left as it was.
        if (result.Object != null)
        {
            var list = result.Object.Select(s => Del(s))
             .Where(x => x != null)
             .OrderBy(x => x.Description)
             .ToList();

            await AppHelper.RefreshCollection(modelsCollection, list!);
        }
    }

    public static async Task SendAuthCodeViaSmsToParent(string contactNumber, string studentName, string authCode)
    {
        // An invalid number returns silently, with no SMS and no alert.
        if (!AppHelper.IsValidPhoneNumber(contactNumber)) return;
        await AuthenticationHelper.SendMessageToDestination(
            $"Your {AppConfig.AppDisplayName} student Number for {studentName} is {authCode}", contactNumber
        );

        await Shell.Current.DisplayAlert("Message Sent", "SMS message sent to the Parent with their Registration Code.", "Ok");
    }

    /// <summary>
    /// Opens a modal read-only page of assessment rows laid out by choice. Each branch sets
    /// DisplayName and column mappings on the passed DTOs themselves, picks a header view, and
    /// sorts rows newest first; All also swaps the data template and display entity.
    /// </summary>
    public static async Task PresentCategoriesAndDisplayPerformanceHistory(List<StudentClassTestInfoDTO> assessments, StudentAssessmentHistoryChoices choice, string? postfix = null)
    {
        // Defaults used by every branch except All.
        object? header = null;
        string dataTemplate = "StudentAssessmentHistoryDataTemplate";
        IHtmlDisplayEntity htmlDisplayEntity = new StudentAssessmentHistoryItemSubView();
        List<StudentClassTestInfoDTO> finalData = new List<StudentClassTestInfoDTO>();

        List<object>? displayableModels = null;
        ContentPage contentPage;
        switch (choice)
        {
            // A subject's history (a student's row of a subject result) is chosen by category too.
            case StudentAssessmentHistoryChoices.BySubject:
            case StudentAssessmentHistoryChoices.Category:
                {
                    header = new StudentClassTestManualAssessmentHeaderView();
                    // Offers only the categories present, once each, by display name; the picked
                    // name is turned back into the enum to filter, so rows in two categories give
                    // two options and only the picked category's rows are kept.
                    var choices = assessments.Select(a => a.ClassTestCategory).Distinct().Select(a => a.GetDisplayNameFromEnumValue()).ToArray();

                    var result = await Shell.Current.DisplayActionSheet("Choose Category", "Cancel", null, choices);
                    if (result == null || result == "Cancel") return;
                    if (result != "Cancel")
                    {
                        var choiceEnum = result.GetEnumFromDisplayName(typeof(ClassTestGeneralCategories));
                        finalData.AddRange(assessments.Where(a => a.ClassTestCategory == (ClassTestGeneralCategories)(object)choiceEnum));

                    }
                    (header as StudentClassTestManualAssessmentHeaderView)!.UpdateHeaderLabels("Date");
                    foreach (var assessment in finalData)
                    {
                        // DisplayName carries the row's date and takes the place of the Date
                        // column named in the header.
                        assessment.DisplayName = assessment.DateTime.ToString(AppConfig.DateStringFormatNumeric);
                        assessment.ReplaceColumnName("Date", "DisplayName");
                        assessment.AddRemoveColumnNames("DisplayName");
                        assessment.AddRemoveColumnNames("Name", false);
                       
                    }

                    displayableModels = finalData.OrderByDescending(s => s.DateTime).Cast<object>().ToList();
                    break;
                }
            case StudentAssessmentHistoryChoices.All:
                {
                    dataTemplate = "StudentAnalyticsInspectionDataTemplate";
                    htmlDisplayEntity = new StudentAnalyticsInspectionItemSubView();
                    header = new StudentAnalyticsInspectionHeaderView();

                    finalData.AddRange(assessments);
                    foreach (var assessment in finalData)
                    {
                        // A row gets DisplayName "SubjectName - category display name";
                        // DisplayMarks such as "45/50" is set only when a percentage exists, so
                        // unmarked rows keep their previous DisplayMarks.
                        assessment.DisplayName = $"{assessment.SubjectName} - {assessment.ClassTestCategory.GetDisplayNameFromEnumValue()}";
                        if (assessment.PercentageAttained.HasValue) assessment.DisplayMarks = $"{assessment.MarksAttained}/{assessment.TotalMarks}";
                        assessment.AddRemoveColumnNames("DateTime");
                        assessment.AddRemoveColumnNames("DisplayMarks");
                        assessment.AddRemoveColumnNames("MarksAttained", false);
                    }
                    // GroupBy keeps groups in the order their first row appears, so rows of one
                    // subject and category stay together, newest first, rather than in one overall
                    // date order.
                    displayableModels = finalData
    .GroupBy(f => f.DisplayName)                          // group by DisplayName
    .SelectMany(g => g.OrderByDescending(k => k.DateTime)) // within each group, sort newest → oldest
    .Cast<object>()
    .ToList();

                }
                break;
            // Attendance days come as rows of date and status (AttendanceStatus as MarksAttained), as manual assessments do.
            case StudentAssessmentHistoryChoices.AllAttendances:
            case StudentAssessmentHistoryChoices.ManualAssessments:
                {
                    header = new StudentClassTestManualAssessmentHeaderView();
                    // Rows are not filtered; the header shows Date and Status, which the HTML view
                    // fills from DisplayName and MarksAttained.
                    finalData.AddRange(assessments);
                    (header as StudentClassTestManualAssessmentHeaderView)!.UpdateHeaderLabels("Date", "Status");
                    htmlDisplayEntity.HtmlColumns = new List<string>() { "DisplayName", "MarksAttained" };
                    foreach (var assessment in finalData)
                    {
                        assessment.DisplayName = $"{assessment.DateTime.ToString(AppConfig.DateStringFormatNumeric)}";
                        assessment.AddRemoveColumnNames("DisplayName");
                        assessment.ReplaceColumnName("Date", "DisplayName");
                        assessment.ReplaceColumnName("Status", "MarksAttained");
                    }

                    displayableModels = finalData.OrderByDescending(s => s.DateTime).Cast<object>().ToList();
                    break;
                }
        }

        // The postfix, when given, goes on a second title line; InitializeUI receives the rows
        // before the page is pushed as a modal.
        contentPage = new StudentClassTestGradingReadOnlyPage(
                pageTitle: $"Assessment History" + (postfix == null ? "" : $"\n{postfix}"),
                dataTemplate,
                displayView: htmlDisplayEntity,
                header: header!,
                gradeMapping: null
            );

        (contentPage as StudentClassTestGradingReadOnlyPage)!.InitializeUI(displayableModels);

        await Shell.Current.Navigation.PushModalAsync(contentPage);


    }

    /// <summary>
    /// Sums every entry of the form "a/b" whose parts both parse as doubles under the current
    /// culture, returning numerator, denominator, percentage to two decimals and the text "num /
    /// denom = pct %". For ["45/50", "abs", "30/40"] this gives 75, 90, "83.33" and "75 / 90 =
    /// 83.33 %".
    /// </summary>
    public static Tuple<string, string, string, string> GetFractionResult(List<string> subResults)
    {
        var validPairs = subResults
            .Select(s =>
            {
                if (s.Contains("/"))
                {
                    // RemoveEmptyEntries makes "3//4" read as 3/4, while "/5", "3/" and "1/2/3" do
                    // not give two parts and are skipped.
                    var parts = s.Split('/', StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                    {
                        string numeratorStr = parts[0];
                        string denominatorStr = parts[1];
                        if (double.TryParse(numeratorStr, out var num) && double.TryParse(denominatorStr, out var denom))
                        {
                            return Tuple.Create(num, denom);
                        }
                        return null; // Parsing failed
                    }
                    return null; // Invalid format
                }
                return null; // Not a fraction
            })
            .Where(v => v != null)
            .ToList();

        // With no valid entries the results stay at -1 for the numbers, with the percentage
        // formatted to two decimals, and "-" for the text.
        string formattedFraction = "-";
        double num = -1;
        double denom = -1;
        double percentage = -1;

        if (validPairs.Count > 0)
        {
            num = validPairs.Sum(t => t!.Item1);
            denom = validPairs.Sum(t => t!.Item2);
            // A denominator total of zero yields Infinity or NaN here, as double division does,
            // rather than throwing.
            percentage = 100 * num / denom;
            formattedFraction = $"{num.ToString()} / {denom.ToString()} = {(100 * num / denom).ToString("N2")} %";
        }

        return Tuple.Create(num.ToString(), denom.ToString(), percentage.ToString("N2"), formattedFraction);
    }
}
