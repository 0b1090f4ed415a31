/*
 * Read-only form of the grading row. It reuses the base layout but swaps the grade editors for a
 * read-only entry and turns off the history lookup.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.Interfaces;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public class StudentClassTestManualAssessmentReadOnlyItemSubView : StudentClassTestManualAssessmentItemSubView, IHtmlDisplayEntity
{
    StudentClassTestInfoDTO? ViewModel = null;
    public List<string> HtmlColumns { get; set; }

    public StudentClassTestManualAssessmentReadOnlyItemSubView() : base()
    {
        // Both editors are hidden after the base constructor runs, so only the read-only grade
        // entry shows.
        NumericGradeEditor.IsVisible = false;
        TextGradeEditor.IsVisible = false;
        ReadOnlyGradeEntry.IsVisible = true;
        HtmlColumns = new List<string>()
        {
            "Name",
            "MarksAttained",
        };
    }

    protected override void NameTapped(object sender, TappedEventArgs e)
    {
        //not tappable, only need student name available
    }
}
