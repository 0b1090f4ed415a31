/*
 * Wraps teacher registration as a step of the first-use story board. After StoryBoardHostPage is
 * assigned, alerts and the busy indicator run through the host. Next holds the user on this step
 * until at least one teacher is in the view model's collection, and Back always returns true.
 */
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using System;
using System.Threading.Tasks;

namespace TalvoTec.Custom.Pages.StoryBoards.FirstUse.Registration;

public class InitialTeacherRegistrationPage : TeacherRegistrationPage, IStoryBoardPage
{
    private GenericStoryBoardPage _StoryBoardHostPage;

    /// <summary>
    /// A Count of 0 means Next alerts and returns false.
    /// </summary>
    public bool NoTeachersRegistered => MVHVM.ModelsCollection.Count == 0;

    public View RootView { get; set; }

    /// <summary>
    /// Needed before Next, which alerts through the DisplayHelper set here; assigning null throws
    /// on the mainActivityIndicator read.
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

    public InitialTeacherRegistrationPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
    {
        mainTitleLabel.Text = "Teacher Self-Registration";
        // Exposes the main grid as this step's RootView.
        RootView = mainGrid;
    }

    public async Task<bool> Next()
    {
        if (NoTeachersRegistered == true)
        {
            await DisplayHelper.DisplayAlert("Teacher Registration Needed", "Cannot proceed without registering Teacher.", "OK");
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
    /// Model is ignored and the host page's data load runs.
    /// </summary>
    public async Task PreLoadData(object Model)
    {
        await LoadHostPageData();
    }
}
