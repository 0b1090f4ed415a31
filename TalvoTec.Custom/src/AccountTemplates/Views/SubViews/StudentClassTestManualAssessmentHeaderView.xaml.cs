/*
 * Header row for the manual class-test grading list, with a name label and a marks label whose
 * current texts also serve as the HTML export headers.
 */
using Microsoft.Maui.Graphics;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.Interfaces;
using static TalvoTec.Custom.AccountTemplates.Views.Common.CustomGrid;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentClassTestManualAssessmentHeaderView : ContentView, IHtmlHeaderDisplayEntity
{
    public StudentClassTestManualAssessmentHeaderView()
	{
		InitializeComponent();
	}


    /// <summary>
    /// Name comes before marks, matching the order of HtmlColumns in the item sub-views.
    /// </summary>
    public List<string> GetHtmlHeadersForDisplay()
    {
        return new List<string>()
        {
            NameLabel.Text,
            MarksLabel.Text
        };
    }


    /// <summary>
    /// A null argument leaves that label unchanged, so a caller can rename one column alone.
    /// </summary>
    public void  UpdateHeaderLabels(string? label1 = null,  string? label2 = null)
    {
        if (label1 is not null)
        {
            NameLabel.Text = label1;
        }

        if (label2 is not null)
        {
            MarksLabel.Text = label2;
        }
    }
}
