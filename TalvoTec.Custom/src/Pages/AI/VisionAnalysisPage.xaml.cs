/*
 * Base page for the photo-analysis tools. Run_Clicked checks that photos were taken, then uploads
 * them under "TempAI" and clears the local list. ProcessImages posts the upload ids to a route
 * built from ImageResolution, AIEndpoint and QuestionType. On a success status, the reply body
 * goes to the virtual ProcessAIResponseAsync. The base version returns false, so each subclass
 * must set AIEndpoint and override that method. The resolution switch and its label keep
 * ImageResolution and the label text in step.
 */
using TalvoTec.Custom.AccountTemplates;

namespace TalvoTec.Custom.Pages.AI;

public partial class VisionAnalysisPage : ContentPage
{
    public string AIEndpoint { get; set; }
    public string ImageResolution { get; set; } = "low";
    public string QuestionType { get; set; } = "None";

    /// <summary>
    /// The toggle handler removes and re-appends this exact text, so it must match what the
    /// constructor adds to the label.
    /// </summary>
    string HandWritingMessage = "\n(difficult handwriting only)";

    public VisionAnalysisPage()
    {
        InitializeComponent();

        this.mainAttachmentsPanel.FilePicker.IsVisible = false;
        this.mainAttachmentsPanel.Mic.IsVisible = false;

        // Camera photos are resized to at most 2048 by 2048 before they are attached.
        this.mainAttachmentsPanel.Camera.ImageResizeWidth = 2048;
        this.mainAttachmentsPanel.Camera.ImageResizeHeight = 2048;

        HighResLabel.Text = "Turn on \nHigh Resolution" + HandWritingMessage;
    }

    private async Task<bool> ProcessImages(List<int> uploadIds, string imageResolution)
    {
        // With low resolution, AIEndpoint "VisionRevision" and QuestionType "MCQs", the route ends
        // in "VisionModules/low/VisionRevision/MCQs".
        var response =  await StaticReferences.HttpCommsObject.PostEntity(uploadIds, 
            "AI/API_KEY_PLACEHOLDER/VisionModules/" + imageResolution + "/" + AIEndpoint + "/" + QuestionType,
            StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if (response.IsSuccessStatusCode)
        {
            var fileNamesJsonResults = await response.Content.ReadAsStringAsync();
            var status = await ProcessAIResponseAsync(fileNamesJsonResults);

            return status;
        }

        // A non-success status returns false without reading the body, which leads to the
        // "Analysis Failure" alert.
        return false;
    }

    protected virtual async Task<bool> ProcessAIResponseAsync(string response)
    {
        return false;
    }

    protected virtual async void Run_Clicked(object sender, EventArgs e)
    {
        if (this.mainAttachmentsPanel.mainAttachmentsHandler.UploadsCollection.Count == 0)
        {
            await Shell.Current.DisplayAlert("Attachments Missing", "Please take one or more photos for the analysis.", "Ok");
            return;
        }

        // The submit button stays disabled from here until the run finishes, so the same photos
        // cannot be submitted twice while uploading.
        this.mainActivityIndicator.IsRunning = true;
        this.SubmitButton.IsEnabled = false;

        var attachmentIds = await this.mainAttachmentsPanel.mainAttachmentsHandler.UploadAttachments("TempAI");

        // Getting no ids back is treated as a failed upload. The UI is restored and the photos are
        // kept for a retry.
        if (attachmentIds.Count == 0)
        {
            await Shell.Current.DisplayAlert("System Error", "Attachments could not be uploaded. Please try again.", "Ok");
            this.mainActivityIndicator.IsRunning = false;
            this.SubmitButton.IsEnabled = true;
            return;
        }

        // The photos are cleared once they have uploaded, before the analysis runs, so a failed
        // analysis still needs new photos.
        this.mainAttachmentsPanel.mainAttachmentsHandler.UploadsCollection.Clear();

        var result = await ProcessImages(attachmentIds, ImageResolution);
        if (!result)
            await Shell.Current.DisplayAlert("Analysis Failure", "Could not find anything that can be analyzed.", "Ok");

        this.mainActivityIndicator.IsRunning = false;
        this.SubmitButton.IsEnabled = true;
    }

    /// <summary>
    /// The label names the action, not the state. When the switch is on it reads "Turn off" without
    /// the handwriting note, and when it is off it reads "Turn on" with the note.
    /// </summary>
    private void Switch_Toggled(object sender, ToggledEventArgs e)
    {
        if((sender as Switch).IsToggled)
        {
            this.HighResLabel.Text = this.HighResLabel.Text.Replace(" on ", " off ");
            this.HighResLabel.Text = this.HighResLabel.Text.Replace(HandWritingMessage, "");
            ImageResolution = "high";
        }
        else
        {
            this.HighResLabel.Text = this.HighResLabel.Text.Replace(" off ", " on ");
            this.HighResLabel.Text = this.HighResLabel.Text + HandWritingMessage;
            ImageResolution = "low";
        }
    }
}
