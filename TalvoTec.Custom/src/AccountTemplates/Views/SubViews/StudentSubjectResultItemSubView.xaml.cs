/*
 * Displays one student's result for a subject and, when tapped, opens that subject's assessment
 * history. HtmlColumns names the view-model properties used as HTML columns. The tap handler reads
 * the view model attached to the tapped grid and gathers its class tests. It shows the activity
 * indicator while the helper call runs.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Helpers;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
[SuppressMessage("Usage", "CA2211:Non-constant fields should not be visible", Justification = "MAUI Hot Reload Functionality.")]
public partial class StudentSubjectResultItemSubView : IHtmlDisplayEntity
{
	StudentSubjectResultViewModel ViewModel;


	public List<string> HtmlColumns { get; set; }

	public StudentSubjectResultItemSubView()
	{
		InitializeComponent();
		// nameof keeps these column names in step with the view-model property names; the list
		// order is the column order.
		HtmlColumns = new List<string>() { nameof(StudentSubjectResultViewModel.Name), nameof(StudentSubjectResultViewModel.AssessmentMarksAttained),  nameof(StudentSubjectResultViewModel.ExamMarksAttained), nameof(StudentSubjectResultViewModel.MarksAndGrade) };
	}

	private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
	{
		StudentSubjectResultViewModel viewModel = (sender as CustomGrid).AttachedListAppViewModel as StudentSubjectResultViewModel;

        // Without test groups there is nothing to show, so this returns before the indicator
        // starts.
        if(viewModel.ClassTestGroupDTOs is null)
		{
			return;		
		}

		mainActivityIndicator.IsRunning = true;

		// SelectMany merges the tests of every group into one flat list, shown under the subject's
		// name.
		await Custom.Helpers.StudentHelper.PresentCategoriesAndDisplayPerformanceHistory(viewModel.ClassTestGroupDTOs.SelectMany(c => c.ClassTestDTOs).ToList(), StudentAssessmentHistoryChoices.Subject, viewModel.Name);

        mainActivityIndicator.IsRunning = false;
	}
}
