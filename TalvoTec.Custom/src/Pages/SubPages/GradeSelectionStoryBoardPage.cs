/*
 * Serves as one step of a shopping storyboard in which the user picks grades of a school and sets
 * a book bundle type for each one. The grades come from SchoolHelper for the school in the shared
 * ShoppingBundleParameters. Ticking or unticking a grade opens a bundle type popup. After a type
 * is chosen, a second popup lists that grade's subjects if it has any. Next checks the selection
 * and writes the chosen grades back into the parameters for later steps.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Shopping;
using TalvoTec.Custom.Helpers;
namespace TalvoTec.Custom.Pages.SubPages;
public class GradeSelectionStoryBoardPage : GradeSelectionPage, IStoryBoardPage
{
    GenericStoryBoardPage _StoryBoardHostPage;
    /// <summary>
    /// Shared with the rest of the storyboard; Next fills its GradesForBundles.
    /// </summary>
    ShoppingBundleParameters _parameters;
    /// <summary>
    /// The options and grade most recently handled by a bundle type popup; they are read by
    /// BundleTypeOptionsPage_OptionsSelectedEvent.
    /// </summary>
    List<ListItemDTO> bundleOptions;
    GradeBookShoppingInfoDTO gradeBookShoppingItem;
    public View RootView { get; set; }
    public GenericStoryBoardPage StoryBoardHostPage
    {
        get
        {
            return _StoryBoardHostPage;
        }

        set
        {
            // Assigning the host also routes alerts and the busy indicator to it.
            _StoryBoardHostPage = value;
            this.DisplayHelper = StoryBoardHostPage;
            ActivityIndicatorHelper = StoryBoardHostPage.mainActivityIndicator;
        }
    }

    public GradeSelectionStoryBoardPage(ShoppingBundleParameters parameters) : base(0, 0, null, "GradeSelectionViewDataTemplate")
    {
        this.RootView = this.mainGrid;
        this.ConfirmButton.IsVisible = false;
        _parameters = parameters;

    }

    /// <summary>
    /// Create the bundle type selection options
    /// </summary>
    private List<ListItemDTO> CreateBundleTypeOptions()
    {
        var retValue = new List<ListItemDTO>();
        // One option per BundleType value, named by its display name; EntireClass starts out
        // preselected.
        foreach (BundleType enumValue in Enum.GetValues(typeof(BundleType)))
        {
            string enumName = AppEnums.GetDisplayNameFromEnumValue(enumValue);
            retValue.Add(new ListItemDTO
            {
                Name = enumName,
                IsSelected = enumValue == BundleType.EntireClass,
            });
        }
        return retValue;
    }

    /// <summary>
    /// Show the bundle type selection for the changed grade
    /// </summary>
    protected async override void Item_IsSelectedChanged(object sender, bool e)
    {
        // The base handler runs first, and then the popup opens on every change, whichever way the
        // grade was toggled.
        base.Item_IsSelectedChanged(sender, e);
        var item = sender as GradeBookShoppingInfoDTO;
        var options = CreateBundleTypeOptions();
        gradeBookShoppingItem = item;
        bundleOptions = options;
        var bundleTypePopup = new CustomRadioButtonOrCheckBoxOptionsPage(options, "Select Bundle Type", true);
        // The closure puts this popup's grade and options back into the fields, because a later
        // popup may have overwritten them before this one is confirmed.
        bundleTypePopup.OptionsSelectedEvent += (s, args) =>
        {
            gradeBookShoppingItem = item;
            bundleOptions = options;
            BundleTypeOptionsPage_OptionsSelectedEvent(s, args);
        };
        await Shell.Current.Navigation.PushModalAsync(bundleTypePopup);
    }
    private async void BundleTypeOptionsPage_OptionsSelectedEvent(object? sender, EventArgs e)
    {
        var selectedBundleType = bundleOptions.Where(b => b.IsSelected).FirstOrDefault();
        var bundleTypes = Enum.GetValues(typeof(BundleType)).Cast<BundleType>().ToList();
        // The chosen option holds only a display name, so the enum value is found by comparing
        // display names.
        gradeBookShoppingItem.BundleType = bundleTypes.Where(b => AppEnums.GetDisplayNameFromEnumValue(b) == selectedBundleType.Name).FirstOrDefault();
        if (gradeBookShoppingItem.Subjects?.Count > 0)
        {
            // The subject popup allows selection only when the first subject's ModelId is
            // negative.
            bool selectable = gradeBookShoppingItem.Subjects[0].ModelId < 0;
            var grades = gradeBookShoppingItem.Subjects.Cast<ListItemDTO>().ToList();
            await Shell.Current.Navigation.PushModalAsync(new CustomRadioButtonOrCheckBoxOptionsPage(grades, "Select the subjects for the books being ordered", selectable));
        }
    }
    protected async override Task<List<ListItemDTO>> GetActualModelsAsListItems()
    {
        var schools = await SchoolHelper.GetSchoolsGradesShoppingInfoList(_parameters.SchoolId);
        return schools.Cast<ListItemDTO>().ToList();
    }

    public async Task<bool> Next()
    {
        if (AllModels.Any(m => m.IsSelected))
        {
            // Grades are selected, continue to next page
            if (AllModels.Any(m =>  m.IsSelected && (m as GradeBookShoppingInfoDTO).Subjects?.Count > 0 && (m as GradeBookShoppingInfoDTO).Subjects.All(s => !s.IsSelected)))
            {
                await DisplayHelper.DisplayAlert("Subject Selection Needed", "Please choose subjects for\nthe relevant grades (A-level/FSc) before proceeding.", "Ok");
                return false;
            }
            _parameters.GradesForBundles = AllModels.Where(m => m.IsSelected).Cast<GradeBookShoppingInfoDTO>().ToList();

            return true;
        }
        else
        {
            // No Grade is Selected
            await DisplayHelper.DisplayAlert("Selection Needed", "Please choose a grade before proceeding.", "Ok");
            return false;
        }
    }

    public async Task<bool> Back()
    {
        return true;
    }

    public async Task PreLoadData(object Model)
    {
        await this.LoadModels(true);
    }
}
