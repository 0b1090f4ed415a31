/*
 * Row view that builds its XAML content and then sets a fixed list of three column names for HTML
 * output.
 */
using System.Collections.Generic;
using TalvoTec.Custom.ViewModels.SubjectResult;
using ModelsSharedProject.DataModels.Interfaces;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class ClassResultItemSubView : ContentView, IHtmlDisplayEntity
{
    StudentTermResultViewModel ViewModel;
    public List<string> HtmlColumns { get; set; }
    public ClassResultItemSubView()
    {
        InitializeComponent();
        // The property has a public setter, so callers can replace these default names.
        HtmlColumns = new List<string>() { "Name", "MarksAndGrade", "PositionAttained" };
    }
}
