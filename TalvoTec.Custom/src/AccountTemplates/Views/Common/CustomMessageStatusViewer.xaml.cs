/*
 * Shows a tappable image that, when tapped, fetches a list of status records from a configured
 * endpoint using the main account's JWT and opens them in a modal page. InitializeStatusViewer has
 * to be called first to set the endpoint, header, item template and optional external activity
 * indicator; while the endpoint is null a tap does nothing. The image size properties pass their
 * values straight to the sourceImage control.
 */
using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomStatusViewer : ContentView
{
    public string EndPoint { get; set; }
    public object Header { get; set; }
    public string ItemsTemplate { get; set; }

    private double _ImageHeight;
    public double ImageHeight
    {
        get => _ImageHeight;
        set
        {
            _ImageHeight = value;
            // Pushes the value to the image control itself, so a binding or a direct assignment
            // resizes the image at once.
            sourceImage.HeightRequest = value;
            OnPropertyChanged(nameof(ImageHeight));
        }
    }

    private double _ImageWidth;
    public double ImageWidth
    {
        get => _ImageWidth;
        set
        {
            _ImageWidth = value;
            sourceImage.WidthRequest = value;
            OnPropertyChanged(nameof(ImageWidth));
        }
    }

    public CustomStatusViewer()
	{
		InitializeComponent();
	}

    public void InitializeStatusViewer
        (
            string endPoint, 
            object header, 
            string itemsTemplate, 
            ActivityIndicator externalActivityIndicator
        )
    {
        EndPoint = endPoint;
        Header = header;
        ItemsTemplate = itemsTemplate;
        ExternalActivityIndicator = externalActivityIndicator;
    }

    /// <summary>
    /// Optional indicator owned by the host page; it runs only while the request and modal push are
    /// in progress.
    /// </summary>
    ActivityIndicator ExternalActivityIndicator;

    private async void ImageTapped(object sender, TappedEventArgs e)
    {
        if (EndPoint is not null)
        {
            if (ExternalActivityIndicator is not null)
            {
                ExternalActivityIndicator.IsRunning = true;
            }

            var response = await StaticReferences.HttpCommsObject
                .GetEntity<List<IndividualModelStatusDto>>
                (EndPoint, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            // The modal page opens only when at least one record came back; a null or empty result
            // just stops the indicator.
            if (response.Object is not null && response.Object.Count > 0)
            {
                // Records are cast to object so the generic display page can take any model type;
                // the page title is fixed.
                await Shell.Current.Navigation.PushModalAsync
                    (new Custom.Pages.SubPages.GenericModelDisplayPage
                    (
                        response.Object.Cast<object>().ToList(),
                        Header, ItemsTemplate, "Message Delivery Status"
                    ));
            }

            if (ExternalActivityIndicator is not null)
            {
                ExternalActivityIndicator.IsRunning = false;
            }
        }
    }
}
