/*
 * Turns the administrator registration page into one step of a first-use story board. The host is
 * attached after construction through StoryBoardHostPage, which sends alerts and the activity
 * indicator through that host. Next blocks moving forward until the view model holds at least one
 * administrator, and Back always allows leaving.
 */
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using System;
using System.Threading.Tasks;

namespace TalvoTec.Custom.Pages.StoryBoards.FirstUse.Registration;

public class InitialAdministratorRegistrationPage : AdministratorRegistrationPage, IStoryBoardPage
{
    private GenericStoryBoardPage _StoryBoardHostPage;

    /// <summary>
    /// A Count of 0 makes Next show an alert and return false.
    /// </summary>
    public bool NoAdministratorsRegistered => MVHVM.ModelsCollection.Count == 0;

    public View RootView { get; set; }

    /// <summary>
    /// Must be set before Next runs, because Next's alert goes through the DisplayHelper assigned
    /// here; the setter reads mainActivityIndicator from the value, so null throws.
    /// </summary>
    public GenericStoryBoardPage StoryBoardHostPage
    {
        get => _StoryBoardHostPage;
        set
        {
            _StoryBoardHostPage = value;
            DisplayHelper = StoryBoardHostPage;
            MVHVM.DisplayHelper = StoryBoardHostPage;
            ActivityIndicatorHelper = StoryBoardHostPage.mainActivityIndicator;
        }
    }

    public InitialAdministratorRegistrationPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
    {
        mainTitleLabel.Text = "Administrator Self-Registration";

        // Exposes the page's main grid through the story board interface's RootView.
        RootView = mainGrid;
    }

    public async Task<bool> Next()
    {
        if (NoAdministratorsRegistered == true)
        {
            await DisplayHelper.DisplayAlert("Administrator Registration Needed", "Cannot proceed without registering Administrator.", "OK");
            return false;
        }
        else
        {
            return true;
        }
    }

    public async Task<bool> Back()
    {
        return true;
    }

    /// <summary>
    /// The passed model is ignored; only the host page's own data load runs.
    /// </summary>
    public async Task PreLoadData(object Model)
    {
        await LoadHostPageData();
    }
}
