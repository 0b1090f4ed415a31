using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Pages.SubPages;
using TalvoTec.Custom.ViewModels.SubjectResult;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Result;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult;

namespace TalvoTec.Custom.Pages.SubViews.SubjectResults;

/// <summary>
/// Read-only view of a subject result, and the static builders that turn subject results into
/// per-student subject, term (class) and final results shown in StudentClassTestGradingReadOnlyPage.
/// </summary>
public partial class SubjectResultViewReadOnly : ContentView
{
    private SubjectResultDetailDTO ViewModel;

    public SubjectResultViewReadOnly(SubjectResultDetailDTO vm)
    {
        InitializeComponent();
        ViewModel = vm;
        BindingContext = ViewModel;
    }

    private async void ShowResultClicked(object sender, EventArgs e)
    {
        // The model view page rebinds this view to the loaded result, so the current binding
        // context is the one shown.
        await ShowSubjectResult(BindingContext as SubjectResultDetailDTO ?? ViewModel, null, true);
    }

    /// <summary>
    /// Shows each student's assessment marks, exam marks and percentage in one subject; unless
    /// showAllStudents is set, only the row of studentId is shown.
    /// </summary>
    public static async Task ShowSubjectResult(SubjectResultDetailDTO subjectResultDetailDTO, int? studentId, bool showAllStudents)
    {
        var rows = GetStudentSubjectResults(subjectResultDetailDTO);
        if (!showAllStudents && studentId != null)
        {
            rows = rows.Where(r => r.StudentId == studentId).ToList();
        }
        var page = new StudentClassTestGradingReadOnlyPage($"{subjectResultDetailDTO.SubjectName} - Result", "StudentSubjectResultGradingDataTemplate",
            new StudentSubjectResultItemSubView(), new StudentSubjectResultHeaderView(), subjectResultDetailDTO.GradeMapping);
        page.InitializeUI(rows.OrderBy(r => r.Name).Cast<object>().ToList());
        await Shell.Current.Navigation.PushModalAsync(page);
    }

    /// <summary>
    /// Shows the class result of one term: a row per student with every subject, the overall
    /// marks, grade and position; with a studentId only that student's row is shown, ranked
    /// within the whole class.
    /// </summary>
    public static async Task ShowClassResult(SchoolTermNumber? term, string title, List<SubjectResultDetailDTO> subjectResults, string gradeMapping, string resultCategoryName, string monthName, int? studentId)
    {
        var termResults = GetStudentTermResults(subjectResults, term, resultCategoryName, monthName);
        if (studentId != null)
        {
            termResults = termResults.Where(t => t.StudentId == studentId).ToList();
        }

        var monthText = resultCategoryName == "Monthly" ? $" - {monthName}" : "";
        var pageTitle = $"{title}\n{resultCategoryName} - {StaticReferences.CurrentlySelectedAppPolicy.GetDisplayNameForGivenSchoolTerm(term)}{monthText}";

        var header = new ClassResultDynamicHeaderView();
        var page = new StudentClassTestGradingReadOnlyPage(pageTitle, "ClassResultDynamicDataTemplate", new ClassResultDynamicItemSubView(), header, gradeMapping);
        // Every row holds the subjects in the same order, so the first row names the columns.
        if (termResults.Count > 0)
        {
            header.AddDynamicColumns(termResults[0].SubjectResults.Cast<object>().ToList());
        }
        page.InitializeUI(termResults.OrderBy(t => t.PositionAttained ?? double.MaxValue).Cast<object>().ToList());
        await Shell.Current.Navigation.PushModalAsync(page);
    }

    /// <summary>
    /// Shows the final result: the subject results are split by term, each term is computed as in
    /// ShowClassResult, and each student's final mark is the average of the terms' marks.
    /// </summary>
    public static async void ShowFinalClassResult(string title, List<SubjectResultDetailDTO> subjectResults, string gradeMapping, int? studentId)
    {
        var termResults = subjectResults.GroupBy(s => s.SchoolTerm).OrderBy(g => g.Key)
            .SelectMany(g => GetStudentTermResults(g.ToList(), g.Key, GetResultCategoryName(g.First()), null)).ToList();

        var finalResults = termResults.GroupBy(t => t.StudentId).Select(g =>
        {
            var finalResult = new StudentFinalResultViewModel { TermResults = g.ToList() };
            finalResult.FinalizeResult();
            return finalResult;
        }).ToList();
        SetPositions(finalResults);
        if (studentId != null)
        {
            finalResults = finalResults.Where(f => f.StudentId == studentId).ToList();
        }

        var header = new ClassFinalResultHeaderView(finalResults.Any(f => f.IsTerm1Result), finalResults.Any(f => f.IsTerm2Result), finalResults.Any(f => f.IsTerm3Result));
        var page = new StudentClassTestGradingReadOnlyPage($"{title}\nFinal Result", "ClassFinalResultDataTemplate", new ClassFinalResultItemSubView(), header, gradeMapping);
        page.InitializeUI(finalResults.OrderBy(f => f.PositionAttained ?? double.MaxValue).Cast<object>().ToList());
        await Shell.Current.Navigation.PushModalAsync(page);
    }

    private static string GetResultCategoryName(SubjectResultDetailDTO subjectResult)
    {
        return subjectResult.ResultCategories?.FirstOrDefault(c => c.ModelId == subjectResult.CurrentResultCategoryId)?.Name;
    }

    /// <summary>
    /// One term result per student found in any subject; each holds one subject row per subject,
    /// in subject-name order, with an "N/A" row where the student has no marks in that subject.
    /// </summary>
    private static List<StudentTermResultViewModel> GetStudentTermResults(List<SubjectResultDetailDTO> subjectResults, SchoolTermNumber? term, string resultCategoryName, string monthName)
    {
        var subjects = subjectResults.OrderBy(s => s.SubjectName)
            .Select(s => Tuple.Create(s, GetStudentSubjectResults(s))).ToList();

        var termResults = new List<StudentTermResultViewModel>();
        foreach (var student in subjects.SelectMany(s => s.Item2).GroupBy(r => r.StudentId))
        {
            var name = student.First().Name;
            var termResult = new StudentTermResultViewModel
            {
                StudentId = student.Key,
                Name = name,
                GradeName = student.Select(r => r.GradeName).FirstOrDefault(g => g != null),
                SchoolTerm = term,
                ResultYear = subjectResults.FirstOrDefault()?.DateTime.Year,
                ResultCategoryName = resultCategoryName,
                TargetMonthName = monthName,
                SubjectResults = subjects.Select(s => s.Item2.FirstOrDefault(r => r.StudentId == student.Key)
                    ?? NewSubjectRow(s.Item1, student.Key, name, null)).ToList()
            };
            ComputeOverallResult(termResult);
            termResults.Add(termResult);
        }
        SetPositions(termResults);
        return termResults;
    }

    /// <summary>
    /// Manually graded subjects are left out of the overall result. Under
    /// DisplaySubjectWeightageIrregardlessOfNumberOfAssessments every subject weighs the same (the
    /// mark is the average of the subject percentages); otherwise all subject marks are added up
    /// over all their totals.
    /// </summary>
    private static void ComputeOverallResult(StudentTermResultViewModel termResult)
    {
        var counted = termResult.SubjectResults.Where(s => !s.IsManuallyGradedResult && s.PercentageAttained != null).ToList();
        if (counted.Count == 0)
        {
            termResult.MarksAttained = "N/A";
            termResult.PercentageFraction = "-";
            return;
        }
        if (StaticReferences.CurrentlySelectedAppPolicy.ClassResultSubjectConsolidationPolicy == ClassResultSubjectConsolidationPolicies.DisplaySubjectWeightageIrregardlessOfNumberOfAssessments)
        {
            var sum = counted.Sum(s => s.PercentageAttained.Value);
            termResult.MarksAttained = (sum / counted.Count).ToString("N2");
            termResult.PercentageFraction = $"{sum:N2} / {100 * counted.Count}";
        }
        else
        {
            var fraction = StudentHelper.GetFractionResult(counted.Select(s => s.PercentageFraction).ToList());
            termResult.MarksAttained = fraction.Item3;
            termResult.PercentageFraction = $"{fraction.Item1} / {fraction.Item2}";
        }
    }

    /// <summary>
    /// One row per student with marks in the subject. For class-test subjects the student's group
    /// results give the assessment and exam totals (StudentResultDTO.GetExamAndAssessmentData);
    /// MarksAttained is the percentage over both. A manually graded subject takes the entered marks.
    /// </summary>
    private static List<StudentSubjectResultViewModel> GetStudentSubjectResults(SubjectResultDetailDTO subject)
    {
        var rows = new List<StudentSubjectResultViewModel>();
        if (subject.IsManualAssessmentSubject)
        {
            foreach (var s in subject.ManualAssessmentClassTestDTO?.StudentClassTestInfoDTOs ?? new List<StudentClassTestInfoDTO>())
            {
                var row = NewSubjectRow(subject, s.StudentId, s.Name, s.GradeName);
                row.MarksAttained = s.MarksAttained;
                rows.Add(row);
            }
            return rows;
        }

        var scheme = StaticReferences.CurrentlySelectedAppPolicy.ClassTestSelectionSchemeForResults;
        // A group with alphabetic grading gives no results (null).
        var groupResults = (subject.ClassTestResultGroupDTOs ?? new List<ClassTestResultGroupDTO>())
            .SelectMany(g => ClassTestResultGroupDTO.CalculateResultsForStudents(g, subject.ClassTestDTOs, scheme) ?? new List<StudentClassTestGroupResultViewModel>())
            .ToList();
        var isWeighted = StaticReferences.CurrentlySelectedAppPolicy.ClassResultSubjectConsolidationPolicy == ClassResultSubjectConsolidationPolicies.DisplaySubjectWeightageIrregardlessOfNumberOfAssessments;

        foreach (var studentGroups in groupResults.GroupBy(g => g.StudentId))
        {
            var first = studentGroups.First();
            var row = NewSubjectRow(subject, studentGroups.Key, first.Name, first.ClassTestDTOs?.Select(c => c.GradeName).FirstOrDefault(g => g != null));
            row.ClassTestGroupDTOs = studentGroups.ToList();

            // (assessment marks, assessment total, exam marks, exam total, fraction, marks, total)
            var data = StudentResultDTO.GetExamAndAssessmentData(studentGroups.Cast<StudentClassTestInfoDTO>().ToList());
            row.AssessmentMarksAttained = $"{data.Item1 ?? 0} / {data.Item2 ?? 0}";
            row.ExamMarksAttained = $"{data.Item3 ?? 0} / {data.Item4 ?? 0}";
            if (data.Item5 != null)
            {
                var percentage = data.Item5.Value * 100;
                row.MarksAttained = percentage.ToString("N2");
                // The class result shows the subject as a percentage when subjects weigh the same,
                // else as marks over total.
                row.PercentageFraction = isWeighted ? percentage.ToString("N2") : $"{data.Item6} / {data.Item7}";
            }
            rows.Add(row);
        }
        return rows;
    }

    /// <summary>
    /// A subject row with no marks yet ("N/A"), filled in by the caller when the student has marks.
    /// </summary>
    private static StudentSubjectResultViewModel NewSubjectRow(SubjectResultDetailDTO subject, int studentId, string name, string gradeName)
    {
        return new StudentSubjectResultViewModel
        {
            StudentId = studentId,
            Name = name,
            GradeName = gradeName,
            SubjectName = subject.SubjectName,
            ShortSubjectName = subject.SubjectName,
            SchoolTerm = subject.SchoolTerm,
            SubjectGradeMapping = subject.GradeMapping,
            IsManuallyGradedResult = subject.IsManualAssessmentSubject,
            MarksAttained = "N/A",
            PercentageFraction = "-",
            AssessmentMarksAttained = " - ",
            ExamMarksAttained = " - "
        };
    }

    /// <summary>
    /// Ranks by percentage, highest first; equal percentages share a position (1, 2, 2, 4) and
    /// results without a percentage get none.
    /// </summary>
    private static void SetPositions(IEnumerable<StudentResultDTO> results)
    {
        var ranked = results.Where(r => r.PercentageAttained != null).OrderByDescending(r => r.PercentageAttained).ToList();
        for (int i = 0; i < ranked.Count; i++)
        {
            ranked[i].PositionAttained = i > 0 && ranked[i].PercentageAttained == ranked[i - 1].PercentageAttained
                ? ranked[i - 1].PositionAttained
                : i + 1;
        }
    }
}
