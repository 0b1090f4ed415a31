/*
 * Code-behind for a content view that only loads its XAML layout.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StaffLeaveApplicationHeaderView : ContentView
{
	public StaffLeaveApplicationHeaderView()
	{
		InitializeComponent();
	}
}
