/*
 * Sets up a multi-select list of grades and loads the staff grades for the given model, branch and
 * role through StaffRegistrationHelper. The other pages in this folder derive from it and either
 * hide its controls or override how the grades are loaded.
 */
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Registration;
using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Custom.Pages.SubPages;
public class GradeSelectionPage : GenericModelSelectionPage, IStandAloneAndStoryBoardPage
{
    /// <summary>
    /// The storyboard subclass points these at its host page, so alerts and the busy indicator
    /// appear on the host.
    /// </summary>
    public Page DisplayHelper { get; set; }
    public ActivityIndicator ActivityIndicatorHelper { get; set; }
    public GradeSelectionPage(int modelId, int branchId, string role, string dataTemplate) : base(modelId, branchId, role)
    {
        this.ModelsListView.EmptyView = "No Grades Found...";
        // dataTemplate is a key looked up in the application's resources, so each subclass chooses
        // its own item layout.
        this.ModelsListView.ItemTemplate = (DataTemplate)Application.Current.Resources[dataTemplate];
        this.Title = "Select Grades";
        this.TitleLabel.Text = "Choose Grades";
        // Several grades can be ticked at once.
        this.SingleSelectionOnly = false;
        this.ConfirmButton.IsVisible = true;
        ShowSelectedModelsOnlyLabel.Text = "Show only selected grades";
        MultiModelsSelectionLabel.Text = "Select/Unselect all grades";
    }

    protected async override Task<List<ListItemDTO>> GetActualModelsAsListItems()
    {
        var grades = await StaffRegistrationHelper.GetStaffGrades(_modelId, _branchId, _role);
        return grades.Cast<ListItemDTO>().ToList();
    }

}
