/*
 * Lists schools for selection, either standalone or as one step inside a storyboard host.
 * SchoolSelectionPage fetches the school list, attaches a logo URL to each entry and sets up the
 * list and its labels. The storyboard subclass switches to single selection with no confirm button
 * and advances the host whenever a selection changes. On Next it copies the selected school's id
 * into the ShoppingBundleParameters instance it shares with other steps. StoryBoardHostPage must
 * be set before any selection change or Next call, because its setter supplies the alert and
 * activity helpers those paths use.
 */
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.ViewModels;
using TalvoTec.Custom.Pages.StoryBoards;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Interfaces;

namespace TalvoTec.Custom.Pages.SubPages;

public class SchoolSelectionStoryBoardPage : SchoolSelectionPage, IStoryBoardPage
{
    #region Fields

    GenericStoryBoardPage _StoryBoardHostPage;
    ShoppingBundleParameters _parameters;

    #endregion


    #region Properties

    public View RootView { get; set; }

    /// <summary>
    /// Setting the host also routes DisplayHelper to it and takes its activity indicator. A null
    /// value throws when mainActivityIndicator is read.
    /// </summary>
    public GenericStoryBoardPage StoryBoardHostPage
    {
        get => _StoryBoardHostPage;
        set
        {
            _StoryBoardHostPage = value;
            DisplayHelper = StoryBoardHostPage;
            ActivityIndicatorHelper = StoryBoardHostPage.mainActivityIndicator;
        }
    }

    #endregion

    #region Constructor

    public SchoolSelectionStoryBoardPage(ShoppingBundleParameters parameters)
    {
        RootView = mainGrid;
        // Replaces the base constructor's multi-selection defaults, because this step advances on
        // selection instead of through a confirm button.
        SingleSelectionOnly = true;
        ConfirmButton.IsVisible = false;

        _parameters = parameters;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Every selection change, including a deselection, moves the host to its next page once the
    /// base handling has run.
    /// </summary>
    protected override void Item_IsSelectedChanged(object? sender, bool e)
    {
        base.Item_IsSelectedChanged(sender, e);
        StoryBoardHostPage.MoveToNextPage();
    }

    /// <summary>
    /// The first selected model is taken. For example, a school with ModelId 7 sets SchoolId to 7
    /// and returns true so the host may move on. With nothing selected, an alert is shown and false
    /// keeps the host on this step.
    /// </summary>
    public async Task<bool> Next()
    {
        if (AllModels.Any(m => m.IsSelected == true))
        {
            var LastSelectedSchool = AllModels.Where(m => m.IsSelected == true).FirstOrDefault();
            _parameters.SchoolId = LastSelectedSchool.ModelId;
            return true;
        }
        else
        {
            await DisplayHelper.DisplayAlert("Selection Needed",
                                                                    "Please choose a school before proceeding.",
                                                                     "Ok");
            return false;
        }
    }

    /// <summary>
    /// Going back from this step is never blocked.
    /// </summary>
    public async Task<bool> Back()
    {
        return true;
    }

    /// <summary>
    /// The Model argument is ignored; schools are loaded by passing true to LoadModels.
    /// </summary>
    public async Task PreLoadData(object Model)
    {
        await LoadModels(true);
    }

    #endregion

}

public class SchoolSelectionPage: GenericModelSelectionPage, IStandAloneAndStoryBoardPage
{
    #region Properties

    public Page DisplayHelper { get; set; }

    public ActivityIndicator ActivityIndicatorHelper { get; set; }

    #endregion

    #region Constructor

    public SchoolSelectionPage() : base(0, 0, null)

    {
        // EmptyView text appears when the list has no schools, including when
        // GetActualModelsAsListItems returns null.
        ModelsListView.EmptyView = "No Schools Found...";
        ModelsListView.ItemTemplate = Application.Current.Resources["SingleSchoolSelectionViewDataTemplate"] as DataTemplate;
        ModelsListView.SelectionMode = SelectionMode.Single;
        Title = "Select Schools";
        TitleLabel.Text = "Choose Schools";
        SingleSelectionOnly = false;
        ConfirmButton.IsVisible = true;
        ShowSelectedModelsOnlyLabel.Text = "Show only selected schools";
        MultiModelsSelectionLabel.Text = "Select/Unselect all schools";

    }

    #endregion

    #region Methods

    protected override async Task<List<ListItemDTO>?> GetActualModelsAsListItems()
    {
        var Result = await SchoolHelper.GetSchoolsList();
        // A null result from the helper is passed through as null rather than turned into an empty
        // list.
        if (Result == null)
            return null;

        foreach (var ListItem in Result)
        {
            // The logo path is built from the server URL, the configured image folder and the
            // school name. For example, a school named North gives a URL ending in
            // /Images/{folder}/North_Logo.png.
            ListItem.ImageURL = StaticReferences.RemoteServerUrl + "/Images/" + AppConfig.ImageFolderGUID + "/" + ListItem.Name + "_Logo.png";
        }
        return Result.Cast<ListItemDTO>().ToList();
    }

    #endregion




}
