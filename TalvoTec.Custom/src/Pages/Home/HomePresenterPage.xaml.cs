/*
 * Page that hosts a frame whose content is replaced by a given view, clearing the old view first
 * and forcing a relayout.
 */
using TalvoTec.Custom.AccountTemplates;
using Microsoft.AspNetCore.SignalR.Client;

namespace TalvoTec.Custom.Pages.Home;

public partial class HomePresenterPage : ContentPage
{
    public HomePresenterPage()
	{
		InitializeComponent();
    }

    public void UpdateMainFrameView(ContentView view)
    {
        mainFrame.Content = null;
        mainFrame.Content = view;
        mainFrame.ForceLayout();
    }
}
