/*
 * Adapts the student registration page as a first-use story board step. Once StoryBoardHostPage is
 * set, alerts and the activity indicator go through the host. Next refuses to move forward while
 * no children are registered in the view model's collection, and Back always allows leaving.
 */
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using System;
using System.Threading.Tasks;

namespace TalvoTec.Custom.Pages.StoryBoards.FirstUse.Registration;

public class InitialStudentRegistrationPage : StudentRegistrationPage, IStoryBoardPage
{
    private GenericStoryBoardPage _StoryBoardHostPage;

    /// <summary>
    /// With Count 0, Next alerts and returns false.
    /// </summary>
    public bool NoStudentsRegistered => MVHVM.ModelsCollection.Count == 0;

    public View RootView { get; set; }

    /// <summary>
    /// Set this before calling Next, since Next alerts through the DisplayHelper assigned here; a
    /// null value throws when mainActivityIndicator is read.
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

    public InitialStudentRegistrationPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
    {
        mainTitleLabel.Text = "Register your Children";
        // The page's main grid is what this step exposes as RootView.
        RootView = mainGrid;
    }

    public async Task<bool> Next()
    {
        if (NoStudentsRegistered == true)
        {
            await DisplayHelper.DisplayAlert("Children Registration Needed", "Cannot proceed without registering children.", "OK");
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
    /// Model is unused; this only reloads the host page data.
    /// </summary>
    public async Task PreLoadData(object Model)
    {
        await LoadHostPageData();
    }
}
