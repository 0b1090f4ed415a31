using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Models.Ecommerce.Billing;
using TalvoTec.Custom.AccountTemplates.Models.Ecommerce.Products;
using TalvoTec.Custom.AccountTemplates.Models.Messengers;
using TalvoTec.Custom.ChessRoom;
using TalvoTec.Custom.Database;
using TalvoTec.Custom.SelfMade;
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
        // Clearing first forces a detach even when the same view is set again, so the frame
        // re-lays out the new content.
        mainFrame.Content = null;
        mainFrame.Content = view;
        mainFrame.ForceLayout();
    }
}
