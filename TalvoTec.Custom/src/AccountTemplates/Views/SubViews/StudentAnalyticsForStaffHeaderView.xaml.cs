/*
 * Header row for the staff student analytics list; it hands its four label texts out as HTML
 * column headers.
 */
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

using ModelsSharedProject.DataModels.Interfaces;

public partial class StudentAnalyticsForStaffHeaderView : ContentView, IHtmlHeaderDisplayEntity
{
	public StudentAnalyticsForStaffHeaderView()
	{
		InitializeComponent();
	}

	public List<string> GetHtmlHeadersForDisplay()
	{
		return new List<string>{NameLabel.Text, AttendanceLabel.Text, TermLabel.Text, ExamLabel.Text};
	}

	/// <summary>
	/// Left empty, so any labels passed in are ignored and the header texts stay as set.
	/// </summary>
	public void UpdateHeaderLabels(string label1 = null, string label2 = null)
	{
	}
}
