/*
 * Loads a local file into the web view and calls window.print() after a successful navigation. The
 * handler is attached before the source is set.
 */
using ModelsSharedProject;

namespace TalvoTec.Custom.Pages.SubPages;

public class WebViewPrintPage : WebViewPage
{
	public WebViewPrintPage()
	{
		mainWebView.Navigated += async (s, e) =>
		{
			if (e.Result == WebNavigationResult.Success)
			{
				await mainWebView.EvaluateJavaScriptAsync("window.print();");
			}
		};
	}
	public WebViewPrintPage(string filePath)
		: this()
	{
		mainWebView.Source = new UrlWebViewSource { Url = "file://" + filePath };
	}
}
