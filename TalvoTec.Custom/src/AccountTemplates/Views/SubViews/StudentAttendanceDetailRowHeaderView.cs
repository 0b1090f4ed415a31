/*
 * Content view whose constructor does nothing except load its declared layout through
 * InitializeComponent.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentAttendanceDetailRowHeaderView : ContentView
{
	public StudentAttendanceDetailRowHeaderView()
	{
		InitializeComponent();
	}
}
