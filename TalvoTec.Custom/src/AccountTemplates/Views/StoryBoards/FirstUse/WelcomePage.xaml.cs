/*
 * Shows a first-run welcome screen inside a story-board flow. It binds to itself so the XAML can
 * show ApplicationName. The first time it appears, its title, subtitle and next button are
 * revealed in turn. Pressing next moves to the account query page and records locally that the
 * welcome step has been passed.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;

namespace TalvoTec.Custom.AccountTemplates.Views.StoryBoards.FirstUse;

public partial class WelcomePage : ContentPage, IStoryBoardPage
{
    public string ApplicationName { get; set; }
    private bool AnimationComplete;

    public View RootView
    {
        get; set;
    }

    GenericStoryBoardPage _StoryBoardHostPage;
    public GenericStoryBoardPage StoryBoardHostPage
    {
        get { return _StoryBoardHostPage; }
        set { _StoryBoardHostPage = value; }
    }

    public WelcomePage()
    {
        InitializeComponent();
        ApplicationName = StaticReferences.ApplicationName;
        BindingContext = this;
    }

    private async void NextButton_Clicked(object sender, EventArgs e)
    {
        // Navigation is awaited first, then the flag is saved through the database's local update.
        await Shell.Current.GoToAsync(AppShell.InitialStartupAccountQueryPage);
        var AppState = StaticReferences.DataBase.MainAppState;
        AppState.HasWelcomePageBeenCrossed = true;
        await StaticReferences.DataBase.UpdateAppStateLocallyAsync(AppState);
    }

    protected override bool OnBackButtonPressed()
    {
        // This returns false when we want the user to use the back button.
        return false;
    }

    private async void ContentPage_Appearing(object sender, EventArgs e)
    {
        // The flag stops the reveal from replaying each time the page reappears once it has
        // finished.
        if (AnimationComplete == false)
        {
            // Each effect is awaited, so the title, subtitle and button appear one after another
            // with durations of 2000, 1500 and 1000.
            await Animator.AppearingEffect(TitleLabel, AnimationSpeed.Custom, 2000);
            await Animator.AppearingEffect(SubTitleLabel, AnimationSpeed.Custom, 1500);
            await Animator.AppearingEffect(NextButton, AnimationSpeed.Custom, 1000);
            AnimationComplete = true;
        }
    }

    public Task<bool> Next()
    {
        throw new NotSupportedException();
    }

    public Task<bool> Back()
    {
        throw new NotSupportedException();
    }

    public Task PreLoadData(object? Model)
    {
        throw new NotSupportedException();
    }
}
