/*
 * Header row for the inspection analytics list; it exports its date, name and marks label texts as
 * HTML headers and lets callers rename two columns.
 */
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

using ModelsSharedProject.DataModels.Interfaces;

public partial class StudentAnalyticsInspectionHeaderView : ContentView, IHtmlHeaderDisplayEntity
{
	public StudentAnalyticsInspectionHeaderView()
	{
		InitializeComponent();
	}

	public List<string> GetHtmlHeadersForDisplay()
	{
		return new List<string> { DateLabel.Text, NameLabel.Text, MarksLabel.Text};
	}

	public void UpdateHeaderLabels(string label1 = null, string label2 = null)
	{
		// Null leaves a label unchanged, so a caller can rename only the name or only the marks
		// column.
		if (label1 != null)
			NameLabel.Text = label1;
		if (label2 != null)
			MarksLabel.Text = label2;
	}
}
