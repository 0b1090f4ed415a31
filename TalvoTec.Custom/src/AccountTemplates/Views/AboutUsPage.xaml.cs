using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using System;
using System.Threading.Tasks;

namespace TalvoTec.Custom.AccountTemplates.Views;

public partial class AboutUsPage : ContentPage, IStoryBoardPage
{
    public GenericStoryBoardPage StoryBoardHostPage { get ; set; }

    public View RootView { get; set; }

    /// <summary>
    /// RootView is set to the page's main grid so the hosting storyboard page can reach this page's
    /// content.
    /// </summary>
    public AboutUsPage()
    {
        InitializeComponent();

        //set refereces that will always point to these pages
        RootView = mainGrid;
    }

    /// <summary>
    /// StoryBoardHostPage must be set before Next runs, or this call throws. Returning true lets
    /// the forward swipe go ahead.
    /// </summary>
    public async Task<bool> Next()
    {
        await StoryBoardHostPage.DisplayAlert("Testing", "This is a test", "Okay");

        //override and do stuff that you want to happen if a page has been swiped forward. Or do nothing at all
        return true;
    }

    /// <summary>
    /// Has no awaits, so it completes synchronously and always allows the back swipe.
    /// </summary>
    public async Task<bool> Back()
    {
        //override and do stuff that you want to happen if a page has been swiped back. Or do nothing at all
        return true;
    }

    /// <summary>
    /// The Model argument is unused, and an empty task is queued on the thread pool.
    /// </summary>
    public async Task PreLoadData(object Model)
    {
        //optional method to help preload data, use this method for data you wont need to debug and check while in storyboard, as you mayy need to restart the app for the project to refresh this eg. scholarship details
        await Task.Run(() =>
        {
            
        });
    }
}
