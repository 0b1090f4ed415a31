/*
 * Shows one student row in the staff analytics list. Tapping it asks whether to show assessment or
 * attendance, then opens that student's history through StudentHelper while a busy indicator runs.
 */
using Microsoft.Maui.Platform;
using TalvoTec.Custom.ViewModels.Analytics;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.Interfaces;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;


public partial class StudentAnalyticsForStaffItemSubView : ContentView, IHtmlDisplayEntity
{
    StudentAnalyticsForStaffItemViewModel ViewModel;
    public List<string> HtmlColumns { get; set; }
	public StudentAnalyticsForStaffItemSubView()
	{
		InitializeComponent();
		// Property names exported as HTML columns, one per column, in the same order as the staff
		// header view's labels.
		HtmlColumns = new List<string> {"Name", "AttendancePercentage", "AssessmentMarksAttained", "ExamMarksAttained"};
	}

	protected virtual async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
	{
		string action = await Microsoft.Maui.Controls.Shell.Current.DisplayActionSheet("Choose Performance Category", "Cancel", null, "Assessment", "Attendance");

		// Either Cancel or no choice (null) ends the handler before the busy indicator starts.
		if (action == "Cancel" || action == null)
			return;

		// The tapped element must be a CustomItemBorder carrying this row's view model; the view
		// model is read from the sender, not from the ViewModel field.
		var viewModel = (((sender as CustomItemBorder).AttachedViewModel) as StudentAnalyticsForStaffItemViewModel);
		mainActivityIndicator.IsRunning = true;

		// Any remaining choice is treated as Attendance. Its records are reshaped into test-info
		// DTOs, with the status display name used as the mark.
		if(action == "Assessment")
		{
			await Custom.Helpers.StudentHelper.PresentCategoriesAndDisplayPerformanceHistory(viewModel.PerformanceDTOs,
				StudentAssessmentHistoryChoices.OverallAssessment, viewModel.Name);
		}
		else
		{
			//We have to convert the attendnace history to class test info DTOs
			await Custom.Helpers.StudentHelper.PresentCategoriesAndDisplayPerformanceHistory(viewModel.AttendanceDTOs.Select(a => new StudentClassTestInfoDTO()
			{
				DateTime = a.DateTime,
				MarksAttained = a.AttendanceStatus.GetDisplayNameFromEnumValue()
			}).ToList(),
				StudentAssessmentHistoryChoices.AttendanceReport, viewModel.Name);
		}
		mainActivityIndicator.IsRunning = false;
	}
}
