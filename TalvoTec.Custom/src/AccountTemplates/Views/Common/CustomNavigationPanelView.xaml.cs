/*
 * Passes taps on the panel's back and next buttons on to subscribers, forwarding the original
 * sender and event arguments unchanged.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomNavigationPanelView : CustomCommonView
{
    public event EventHandler<EventArgs>? NextButtonClicked;
    public event EventHandler<EventArgs>? BackButtonClicked;
    
	public CustomNavigationPanelView()
	{
		InitializeComponent();
	}

    /// <summary>
    /// If nothing has subscribed, the tap is ignored because the event is checked for null before
    /// it is invoked.
    /// </summary>
    private async void BackButton_Clicked(object sender, EventArgs e)
    {
        if (BackButtonClicked != null)
        {
            BackButtonClicked(sender, e);
        }
    }

    private async void NextButton_Clicked(object sender, EventArgs e)
    {
        if (NextButtonClicked != null)
        {
            NextButtonClicked(sender, e);
        }
    }
}
