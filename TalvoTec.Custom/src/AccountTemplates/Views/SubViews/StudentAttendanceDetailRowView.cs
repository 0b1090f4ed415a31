/*
 * Content view whose constructor only runs InitializeComponent, so its layout comes entirely from
 * that call.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentAttendanceDetailRowView : ContentView
{
	public StudentAttendanceDetailRowView()
	{
		InitializeComponent();
	}
}
