/*
 * Code-behind for a content view whose layout comes entirely from its XAML markup.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class AttendanceTimeLogMonthlyAnalyticsHeaderView : ContentView
{
	public AttendanceTimeLogMonthlyAnalyticsHeaderView()
	{
		InitializeComponent();
	}
}
