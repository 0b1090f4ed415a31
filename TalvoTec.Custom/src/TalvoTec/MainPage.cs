/*
 * Each button click waits for a platform photo into BotImage, then counts the click and announces
 * the new caption to screen readers.
 */
using Microsoft.Maui.Controls;

namespace TalvoTec;

public partial class MainPage : ContentPage
{
	int count = 0;

	public MainPage()
	{
		this.InitializeComponent();
	}

	private async void OnCounterClicked(object sender, EventArgs e)
	{
		await App.CurrentPlatform.TakePhoto(BotImage);

		// This runs only after the photo call finishes, so a failed capture leaves the count and
		// caption unchanged.
		count++;

		if (count == 1)
			CounterBtn.Text = $"Clicked {count} time";
		else
			CounterBtn.Text = $"Clicked {count} times";

		SemanticScreenReader.Announce(CounterBtn.Text);
	}
}
