/*
 * Lays out the header row of a student class test grading list and returns its four label texts
 * for use as HTML table headers.
 */
using ModelsSharedProject.DataModels.Interfaces;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews
{
    public partial class StudentClassTestGradingHeaderView : ContentView, IHtmlHeaderDisplayEntity
    {
        public StudentClassTestGradingHeaderView()
        {
            InitializeComponent();
        }

        public List<string> GetHtmlHeadersForDisplay()
        {
            // The order is name, marks, attendance, grading, matching the item view's HtmlColumns
            // entries, so reorder both together.
            return
            [
                this.NameLabel.Text,
                this.MarksLabel.Text,
                this.AttendanceLabel.Text,
                this.GradingLabel.Text
            ];
        }

        public void UpdateHeaderLabels(string? label1 = null, string? label2 = null)
        {
        }
    }
}
