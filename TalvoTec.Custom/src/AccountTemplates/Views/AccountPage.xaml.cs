/*
 * Account page that a storyboard host can show: its Next and Back hooks always report true and
 * PreLoadData ignores the model it is given, so the host can move past it freely.
 */
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;

namespace TalvoTec.Custom.AccountTemplates.Views;

public partial class AccountPage : ContentPage, IStoryBoardPage
{
    #region IStoryBoardView
    public GenericStoryBoardPage StoryBoardHostPage { get; set; }

    public View RootView { get; set; }

    public async Task<bool> Next()
    {
        return true;
    }

    public async Task<bool> Back()
    {
        return true;
    }

    public async Task PreLoadData(object Model)
    {
        await Task.Run(() =>
        {
            
        });
    }
    #endregion
    public AccountPage()
	{
        InitializeComponent();
    }

    /// <summary>
    /// Logging off goes entirely through the static LoginPage.LogOff; the page itself keeps no
    /// session state.
    /// </summary>
    public void LogOutButton_Clicked(object sender, EventArgs e)
    {
        LoginPage.LogOff();
    }
}
