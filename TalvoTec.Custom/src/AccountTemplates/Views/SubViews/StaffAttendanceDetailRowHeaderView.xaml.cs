/*
 * Code-behind for a header view that only loads its XAML layout.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StaffAttendanceDetailRowHeaderView : ContentView
{
	public StaffAttendanceDetailRowHeaderView()
	{
		InitializeComponent();
	}
}
