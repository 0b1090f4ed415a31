/*
 * MAUI ContentView whose content comes from its XAML markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class AttendanceMonthlyAnalyticsHeaderView : ContentView
{
	public AttendanceMonthlyAnalyticsHeaderView()
	{
		// Builds the XAML-declared elements; otherwise the view stays empty.
		InitializeComponent();
	}
}
