/*
 * A content view that, on construction, passes its item collection view to
 * ClassResultDynamicHeaderView and hides the overall column label under the NoConsolidation
 * policy.
 */
using Microsoft.Extensions.Logging;
using ModelsSharedProject.DataModels.Interfaces;
using UtilitiesNET;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;
public partial class ClassResultDynamicItemSubView : ContentView, IHtmlDisplayEntity
{
    //Since each SubView is bound to the corresponding StudentTermResultViewModel,
    //this is stored as an easy reference
    private Custom.ViewModels.SubjectResult.StudentTermResultViewModel ViewModel;
    public List<string> HtmlColumns { get; set; }   

    public ClassResultDynamicItemSubView()
	{
		InitializeComponent();
        // This runs after InitializeComponent because ItemCollectionView is only assigned once the
        // XAML has loaded.
        ClassResultDynamicHeaderView.AddCollectionViewToList(this.ItemCollectionView);
        // The policy is read only at construction, so later policy changes do not affect existing
        // views.
        if (StaticReferences.CurrentlySelectedAppPolicy.ClassResultSubjectConsolidationPolicy == ModelsSharedProject.DataModels.Custom.Enums.ClassResultSubjectConsolidationPolicies.NoConsolidation)
        {
            OverallColumnLabel.IsVisible = false;
        }
	}

    public void PopulateHtmlColumnNames()
    {
        
        HtmlColumns = null;
    }
}
