/*
 * A file picker whose popup is an audio recorder page. When that page reports a pick, every
 * recording it holds is read from disk into PickedFiles as a new temporary local file, and
 * listeners are then notified. The recorder page is kept while it holds recordings, so tapping
 * again reopens the same set.
 */
using System;
using Microsoft.Maui.Controls;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Helpers.SubPages;
using TalvoTec.Custom.ViewModels.Attachments;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public class CustomAudioHandler : CustomFilePicker
{
    /// <summary>
    /// Null when promptPage is unset or holds a different page type.
    /// </summary>
    private AudioRecorderPage AudioHandlerPage => promptPage as AudioRecorderPage;

    public CustomAudioHandler()
    {
        //update the base image
        mainImage.Source = ImageSource.FromFile("mic_icon.png");
    }
    
    /// <summary>
    /// Once the recorder page has no recordings, a fresh page replaces it.
    /// </summary>
    protected override Page GetNewPopupPage()
    {
        //reuse the recorder page while it still holds recordings
        if (AudioHandlerPage != null && AudioHandlerPage.RecordingsCollection.Count > 0)
        {
            return AudioHandlerPage;
        }

        return new AudioRecorderPage();
    }
    
    protected override void LocationPickerPage_LocationPicked(object sender, EventArgs e)
    {
        //redefine the picked file to be part of the property
        foreach (RecordingInfo recordInfo in AudioHandlerPage.RecordingsCollection)
        {
            // Each recording is read fully into memory. It is marked LocalTemporary so
            // UploadAllAttachments deletes the file after a successful upload.
            PickedFiles.Add(new PickedFile()
                            {
                                FileBytes = File.ReadAllBytes(recordInfo.RecordingViewModel.FullFilename),
                                FileUrl = recordInfo.RecordingViewModel.FullFilename,
                                FileLocation = PickedFileLocation.LocalTemporary,
                                FileStatus = PickedFileStatus.New
                            });
        }
        
        RaiseFilePickedNotification();
    }
    
    /// <summary>
    /// No further work is needed for audio, so this always reports success.
    /// </summary>
    protected override async Task<bool> PerformOperation()
    {
        return true;
    }
}
