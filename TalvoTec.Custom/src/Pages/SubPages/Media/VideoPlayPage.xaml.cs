using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject.DataModels.Custom.Helpers;

namespace TalvoTec.Custom.Pages.SubPages.Media;

public partial class VideoPlayPage : ContentPage
{
    // Constructor
    public VideoPlayPage(string title, string videoUrl)
    {
        InitializeComponent();

        // Assign the title to the label
        videoTitleLabel.Text = title;

        // Extract YouTube Video ID if a valid link is provided
        string? videoId = AppHelper.ExtractYouTubeVideoId(videoUrl);

        // A null ID means the link isn't a recognised video link, so it opens directly instead.
        if (videoId != null)
        {
            // Load the video in the WebView using the extracted ID
            var embedUrl = StaticReferences.RemoteServerUrl + $"2d2b8830-ac37-422a-9f65-2bad83a343c0/VideoEmbed/Video/{videoId}";
            mainWebView.Source = new UrlWebViewSource 
            { 
                Url = embedUrl
            };
        }
        else
        {
            mainWebView.Source = new UrlWebViewSource
            {
                Url = videoUrl
            };
        }
    }

	private void BackButton_Clicked(object sender, EventArgs e)
	{
        // Dispose properly before navigating away
        DisposeResources();

        // Checks whether the page was shown modally, so the right pop is used; popping the
        // navigation stack for a modal page would remove the wrong page.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
            Shell.Current.Navigation.PopModalAsync();

        else
            Shell.Current.Navigation.PopAsync();
    }

    protected override bool OnBackButtonPressed()
    {
        DisposeResources();
        // Returning the base result keeps the default back navigation.
        return base.OnBackButtonPressed();
    }

    /// <summary>
    /// Disconnecting the handler releases the native browser control, so playback stops when the
    /// page closes.
    /// </summary>
    private void DisposeResources()
    {
        // Disconnect WebView handler
        mainWebView.Handler?.DisconnectHandler();
    }

}
