/*
 * Lets a signed-in user send a family link to a contact's email address or mobile number. The
 * click handler checks the input, asks the server to share the link using the main account's
 * token, shows the result and then leaves the page. FreezeUI and UnFreezeUI wrap this work, so the
 * send button stays disabled and the spinner runs while the request is in flight.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Interfaces;
using ModelsSharedProject.DataModels.Custom.Helpers;
using UtilitiesNET;

namespace TalvoTec.Custom.Pages.Authentication;
public partial class FamilyLinkSharingOptionsPage : ContentPage, IFreezableView
{
    public FamilyLinkSharingOptionsPage()
    {
        InitializeComponent();
    }
    //--------------------------------------------------------------
    public void FreezeUI()
    {
        mainActivityIndicator.IsRunning = true;
        SendIDButton.IsEnabled = false;
    }
    //---------------------------------------------
    public void UnFreezeUI()
    {
        SendIDButton.IsEnabled = true;
        mainActivityIndicator.IsRunning = false;
    }
    //-------------------------------------
    private async void SendIDButtonClicked(object sender, EventArgs e)
    {
        FreezeUI();

        // Bad input must unfreeze before returning; otherwise the send button would stay disabled.
        if(!AppHelper.IsValidPhoneNumberOrEmail(MobileOrEmailNumberEntry.Text))
        {
            await DisplayAlert("Incorrect Input", "Please enter a valid email address or mobile number.", "Ok");
            UnFreezeUI();
            return;
        }
        // The contact is sent as part of the request path.
        HttpResponseMessage responseMessage = await StaticReferences.HttpCommsObject.GetEntity("Students/ShareFamilyLink/" + MobileOrEmailNumberEntry.Text, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        if(responseMessage.IsSuccessStatusCode)
        {
            await DisplayAlert("Success", "Family ID has been shared with contact.\nPlease ask them to enter it on children registration page.", "Ok");
        }
        else
        {
            await DisplayAlert("System Error", "Family link could not be sent.\nPlease try later", "Ok");
        }
        // The UI is unfrozen before navigating away, whatever the outcome.
        UnFreezeUI();
        // The page may have been opened modally or pushed, so it is closed through the stack that
        // actually holds it.
        if (Shell.Current.Navigation.ModalStack.Contains(this)) await Shell.Current.Navigation.PopModalAsync();
        else await Shell.Current.Navigation.PopAsync();
    }
}
