/*
 * When the camera button is clicked, it takes a photo through the platform helper into PhotoImage
 * and keeps the returned bytes and URL for later reading.
 */
using TalvoTec.Custom.AccountTemplates.Interfaces;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomPhotoTakerView : CustomCommonView
{
	public CustomPhotoTakerView()
	{
		InitializeComponent();
	}
	
    public string? PhotoUrl { get; set; }
    public byte[]? PersonalPhotoBytes { get; set; }

    private async void CameraButton_Clicked(object sender, EventArgs e)
    {
        var photoResult = await App.CurrentPlatform.TakePhoto(PhotoImage);

        // Both properties are overwritten on every capture and stay null until the first one.
        this.PersonalPhotoBytes = photoResult.Item1;
        this.PhotoUrl = photoResult.Item2;
    }
}
