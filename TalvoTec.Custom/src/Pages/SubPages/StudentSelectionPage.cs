/*
 * Lets the user pick several students from a branch through the shared model selection page. The
 * constructor sets the list template from an application resource key, sets the labels and turns
 * off single selection. The list is filled from the branch's students, fetched with the model id,
 * branch id and role passed to the constructor.
 */
namespace TalvoTec.Custom.Pages.SubPages;

using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Registration;
using ModelsSharedProject.DataModels.DTOs;

public class StudentSelectionPage : TalvoTec.Custom.Pages.SubPages.GenericModelSelectionPage , IStandAloneAndStoryBoardPage
{
    public Page DisplayHelper { get; set; }

    public ActivityIndicator ActivityIndicatorHelper { get; set; }

    public StudentSelectionPage(int modelId, int branchId, string role,
     string dataTemplate) : base(modelId, branchId, role)
    {
        ModelsListView.EmptyView = "No Students Found...";

        // The template is looked up by the key passed in as dataTemplate and cast to DataTemplate.
        ModelsListView.ItemTemplate = (DataTemplate)Microsoft.Maui.Controls.Application.Current.Resources[dataTemplate];
        Title = "Select Students";
        TitleLabel.Text = "Choose Students";
        SingleSelectionOnly = false;
        this.ConfirmButton.IsVisible = true;
        ShowSelectedModelsOnlyLabel.Text = "Show only selected students";
        MultiModelsSelectionLabel.Text = "Select/Unselect all students";
    }

    /// <summary>
    /// The branch students are cast to ListItemDTO, the item type the base selection page lists.
    /// </summary>
    protected override async Task<List<ListItemDTO>> GetActualModelsAsListItems()
    {
        return (await StaffRegistrationHelper.GetBranchStudents(_modelId, _branchId, _role)).Cast<ModelsSharedProject.DataModels.DTOs.ListItemDTO>().ToList();
    }



}
