/*
 * Builds a MAUI sub-view for a monthly attendance item and exposes, through IHtmlDisplayEntity,
 * the ordered view-model property names used as HTML columns.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;
public partial class AttendanceMonthlyAnalyticsItemSubView : global::Microsoft.Maui.Controls.ContentView, ModelsSharedProject.DataModels.Interfaces.IHtmlDisplayEntity
{
	public global::System.Collections.Generic.List<string> HtmlColumns { get; set; }
	private TalvoTec.Custom.ViewModels.Attendance.AttendanceMonthlyAnalyticsItemViewModel ViewModel;
	public AttendanceMonthlyAnalyticsItemSubView ()
	{
		InitializeComponent();
		// nameof resolves these names at compile time, so the list needs no ViewModel instance and
		// follows property renames.
		HtmlColumns = new global::System.Collections.Generic.List<string> {
			nameof(ViewModel.StudentName),
			nameof(ViewModel.NumPresents),
			nameof(ViewModel.NumAbsentees),
			nameof(ViewModel.NumLeaves),
			nameof(ViewModel.TotalAttendances)
		};
	}
}
