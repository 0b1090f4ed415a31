/*
 * Hosts a titled web view that can load a given URL. The back tap pops this page from the modal
 * stack when it is there, otherwise from the navigation stack.
 */
namespace TalvoTec.Custom.Pages.SubPages;

public partial class WebViewPage : ContentPage
{
	public WebViewPage()
	{
		InitializeComponent();
	}

	public WebViewPage(string htmlSourceUrl)
		: this()
	{
		mainWebView.Source = new UrlWebViewSource { Url = htmlSourceUrl };
	}

	protected void BackTapped(object sender, TappedEventArgs e)
	{
		if (Shell.Current.Navigation.ModalStack.Contains(this))
		{
			Shell.Current.Navigation.PopModalAsync();
		}
		else
		{
			Shell.Current.Navigation.PopAsync();
		}
	}
}
