/*
 * Holds one student's result for one term and the per-subject results behind it. It turns them
 * into a class-table HTML row, a print or screen title, and a read-only detailed page built by
 * PrepareDetailedResultDisplayPage. GetHtmlTable and ShowTermResult both go through that builder,
 * and ShowTermResult pushes the page modally while the current modal page is frozen. Column and
 * title choices depend on the currently selected app policy.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.Pages.SubPages;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TalvoTec.Custom.ViewModels.SubjectResult;

public class StudentTermResultViewModel : StudentResultDTO
{
    private List<StudentSubjectResultViewModel> _SubjectResults;

    public List<StudentSubjectResultViewModel> SubjectResults
    {
        get { return _SubjectResults; }
        set 
        { 
            _SubjectResults = value; 
            OnPropertyChanged(nameof(SubjectResults)); 
        }
    }

    /// <summary>
    /// Assigned in the constructor; a derived constructor runs afterwards and can replace it.
    /// </summary>
    public ICommand DisplaySubjectResults { get; set; }
    public StudentTermResultViewModel()
    {
        DisplaySubjectResults = new Command(async () =>
        {
            await ShowTermResult();
        }, () => { return true; });
    }


    public string GetHtmlTable()
    {
        // Builds a full detail page on each call only to read its HTML, so the subject renaming
        // done by the builder also happens here.
        return PrepareDetailedResultDisplayPage().GetHtmlTable();
	}

	public override string GetHtmlForDisplay(List<string> targetColumns)
	{
		List<string> columns = new List<string>();
		columns.Add(Name);

		// One cell per subject, in SubjectResults order: manually graded subjects show their
		// marks, the others their percentage fraction.
		columns.AddRange(SubjectResults.Select(s=> s.IsManuallyGradedResult? s.MarksAttained : s.PercentageFraction).ToList());
		
		// Under this consolidation policy an extra overall percentage cell comes before marks and
		// grade, so the row has one more cell than under other policies.
		if(AccountTemplates.StaticReferences.CurrentlySelectedAppPolicy.ClassResultSubjectConsolidationPolicy == ClassResultSubjectConsolidationPolicies.DisplaySubjectWeightageIrregardlessOfNumberOfAssessments)
		{
			columns.Add(PercentageFraction);
		}

		columns.Add(MarksAndGrade);
		columns.Add(PositionAttained.ToString());

		string resultHtml = "<tr>\n";

		foreach (var col in columns)
		{
			resultHtml += "\t<td>"+ col+ "</td>\n";
		}

		resultHtml += "</tr>";
		return resultHtml;
	}

	public async Task ShowTermResult()
	{
		IsBusy = true;

		// Both calls are skipped when no modal page is current; unfreezing reads the current modal
		// page again after the push finishes.
		ModelViewPage.CurrentModalViewPage?.FreezeUI();

		StudentClassTestGradingReadOnlyPage detailedResultDisplayPage = PrepareDetailedResultDisplayPage();

		await Shell.Current.Navigation.PushModalAsync(detailedResultDisplayPage);

		ModelViewPage.CurrentModalViewPage?.UnFreezeUI();

		IsBusy = false;
	}

	public string GetResultTitle(bool IsPrinting)
	{
		string MonthTarget = "";
		// Only results whose category is exactly Monthly get the " - " plus month-name suffix.
		if (ResultCategoryName == "Monthly")
		{
			MonthTarget = " - " + TargetMonthName;
		}

		string title = "";

		// Both flags must hold, and & evaluates both sides; the print title carries only the term
		// name and month suffix, while the screen title also has the student's name and result
		// category on separate lines.
		if (AccountTemplates.StaticReferences.CurrentlySelectedAppPolicy.UseResultPrintTemplate & IsPrinting)
		{
			title = $"{AccountTemplates.StaticReferences.CurrentlySelectedAppPolicy.GetDisplayNameForGivenSchoolTerm(SchoolTerm)}{MonthTarget}";
		}
		else
		{
			title = $"{Name}\n{ResultCategoryName} - Detailed Result\n{AccountTemplates.StaticReferences.CurrentlySelectedAppPolicy.GetDisplayNameForGivenSchoolTerm(SchoolTerm)}{MonthTarget}";
		}


		return title;
	}

	private StudentClassTestGradingReadOnlyPage PrepareDetailedResultDisplayPage()
	{
		string title = GetResultTitle(false);
		var StudentSubjectResultFooterView = new StudentSubjectResultFooterView();

		StudentClassTestGradingReadOnlyPage detailedResultDisplayPage = new StudentClassTestGradingReadOnlyPage(title, "StudentSubjectResultGradingDataTemplate", new StudentSubjectResultItemSubView(), new StudentSubjectResultHeaderView(), null, StudentSubjectResultFooterView, this);

		// Same list instance, not a copy, so the renaming below changes the stored subject results
		// and is repeated on every build.
		List<StudentSubjectResultViewModel> subjectResultsContent = SubjectResults;
		foreach (var subject in subjectResultsContent)
		{
			subject.Name = subject.SubjectName;
			subject.ReplaceColumnName("Subject Name", "Name");
		}

		detailedResultDisplayPage.InitializeUI(subjectResultsContent.Cast<object>().ToList());
		// Stats are computed after InitializeUI, from this term result.
		StudentSubjectResultFooterView.ComputeStats(this);
		return detailedResultDisplayPage;
	}

	
}
