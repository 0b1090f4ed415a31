/*
 * Supplies the text of a student subject result header view's labels as a list of HTML table
 * headers.
 */
using ModelsSharedProject.DataModels.Interfaces;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentSubjectResultHeaderView : ContentView, IHtmlHeaderDisplayEntity
{
    public StudentSubjectResultHeaderView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Reads the labels at call time, in name, term, exam, percentage order.
    /// </summary>
    public List<string> GetHtmlHeadersForDisplay()
    {
        return
        [
            NameLabel.Text,
            TermLabel.Text,
            ExamLabel.Text,
            PercentageLabel.Text
        ];
    }

    /// <summary>
    /// Both arguments are ignored, and no label changes.
    /// </summary>
    public void UpdateHeaderLabels(string? label1 = null, string? label2 = null)
    {
    }
}
