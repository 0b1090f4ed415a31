/*
 * A result-row view that, once its XAML is loaded, builds an ordered list of HTML column names
 * from which term labels are visible.
 */
using TalvoTec.Custom.ViewModels.SubjectResult;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews 
{
    public partial class ClassFinalResultItemSubView : ContentView, ModelsSharedProject.DataModels.Interfaces.IHtmlDisplayEntity
    {
        StudentFinalResultViewModel ViewModel;
        public List<string> HtmlColumns { get; set; }
        public ClassFinalResultItemSubView()
        {
            // Must run first, because the term label checks below read controls that this call
            // creates.
            InitializeComponent();
            
            HtmlColumns = ["Name"];
            // Visibility is read once here, so later changes to the labels leave the list
            // unchanged. With only terms 1 and 3 visible the list is Name, Term1MarksAttained,
            // Term3MarksAttained, MarksAndGrade, PositionAttained.
            if (Term1Label.IsVisible)
                HtmlColumns.Add($"Term1MarksAttained");

            if (Term2Label.IsVisible)
                HtmlColumns.Add($"Term2MarksAttained");

            if (Term3Label.IsVisible)
                HtmlColumns.Add($"Term3MarksAttained");

            HtmlColumns.Add($"MarksAndGrade");
            HtmlColumns.Add($"PositionAttained");
        }
		}
}
