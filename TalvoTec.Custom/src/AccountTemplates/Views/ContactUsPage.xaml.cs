/*
 * Contact form whose fields bind to one ContactUsDTO. Submitting freezes the page, posts the DTO
 * with the signed-in user's JWT and shows an alert for the result. The page then unfreezes.
 */
using TalvoTec.Custom.Interfaces;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace TalvoTec.Custom.AccountTemplates.Views;

public partial class ContactUsPage : ContentPage, IFreezableView
{
    /// <summary>
    /// Set as BindingContext in the constructor, so the form's bindings fill this same instance
    /// that the submit handler later posts.
    /// </summary>
    ContactUsDTO ViewModel = new();
    public ContactUsPage()
	{
        InitializeComponent();
        BindingContext = ViewModel;
    }

    /// <summary>
    /// Covers the form with the blocker layout and disables Submit, so a second message can't be
    /// sent while a post is in progress.
    /// </summary>
    public void FreezeUI()
    {
        BlockerVerticalLayout.IsVisible = true;
        mainActivityIndicator.IsRunning = true;
        SubmitButton.IsEnabled = false;
    }
    public void UnFreezeUI()
    {
        BlockerVerticalLayout.IsVisible = false;
        mainActivityIndicator.IsRunning = false;
        SubmitButton.IsEnabled = true;
    }
    private async void UploadContactMessageButton_Clicked(object sender, EventArgs e)
    {
        FreezeUI();
        // The token comes from the main user account in the local database, so a user must be
        // signed in before this page can submit.
        var rslt = await StaticReferences.HttpCommsObject.PostEntity(ViewModel, "Users/ContactUs", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        if(rslt.IsSuccessStatusCode)
        {
            await DisplayAlert("Message Sent","Thank you for getting in touch. We will get back to you shortly.","Ok");
        }
        else
        {
            await DisplayAlert("System Error", "Something went wrong.\nPlease try later.", "Ok");
        }
        // Runs only after the alert is dismissed, because DisplayAlert is awaited in both
        // branches.
        UnFreezeUI();
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }
}
