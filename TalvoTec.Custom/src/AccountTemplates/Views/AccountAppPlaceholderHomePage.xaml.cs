/*
 * Placeholder page whose only behaviour is starting its activity indicator and showing a
 * caller-supplied status message.
 */
using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.AccountTemplates.Views;

public partial class AccountAppPlaceholderHomePage : ContentPage
{
	public AccountAppPlaceholderHomePage()
	{
		InitializeComponent();
	}

	public void EnableActivity(string message)
	{
		mainActivityIndicator.IsRunning = true;
		mainLabel.Text = message;
    }
}
