/*
 * Hosts microphone, camera and file-picker controls that feed their picked files into an embedded
 * CustomAttachmentsHandler. Each tap handler casts its sender to the matching control type and
 * passes that control's PickedFiles list straight to the handler.
 */
using System;
using TalvoTec.Custom.Helpers.SubPages;
using TalvoTec.Custom.ViewModels;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomAttachmentsPanel : ContentView
{
    private bool _IsForReadOnlyPage;
    public bool IsForReadOnlyPage
    {
        get { return _IsForReadOnlyPage; }

        set
        {
            // Setting true hides the three pickers and makes the inner handler read-only. Setting
            // false later neither shows them again nor clears the handler's flag.
            _IsForReadOnlyPage = value;

            if (IsForReadOnlyPage)
            {
                Mic.IsVisible = false;
                Camera.IsVisible = false;
                FilePicker.IsVisible = false;
                
                mainAttachmentsHandler.IsReadOnly = true;
            }
        }
    }

    public CustomAttachmentsPanel()
    {
        InitializeComponent();

        Mic.IsVisible = true;
        Camera.IsVisible = true;
    }

    private async void DocumentAttachTapped(object sender, EventArgs e)
    {
        CustomFilePicker FilePickerTapped = sender as CustomFilePicker;

        mainAttachmentsHandler.AddFilesToAttachments(FilePickerTapped.PickedFiles);
    }
    
    private async void CameraTapped(object sender, EventArgs e)
    {
        CustomCamera CameraTapped = sender as CustomCamera;

        mainAttachmentsHandler.AddFilesToAttachments(CameraTapped.PickedFiles);
    }
    
    private async void VoiceNoteTapped(object sender, EventArgs e)
    {
        CustomAudioHandler AudioTapped = sender as CustomAudioHandler;

        mainAttachmentsHandler.AddFilesToAttachments(AudioTapped.PickedFiles);
    }
}
