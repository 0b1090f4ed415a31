/*
 * Asks for an email or phone number, checks it against the server, then shows either a register
 * form (password and confirmation) or a login form (password only). The register path, the login
 * path and the external sign-in provider all end by navigating to the initial storyboard route
 * with credentials in the query string. While the two server checks run, a busy flag, the activity
 * indicator and the disabled external provider hold the page still. The previous arrow returns the
 * page to its first step through InitUI.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Helpers;
using System;
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.Pages.StoryBoards;

public partial class StartupAccountQueryPage : ContentPage
{
    /// <summary>
    /// Set only around the two server requests in the next-arrow handler, so extra taps during
    /// those awaits return at once.
    /// </summary>
    private bool _IsBusy = false;

    public StartupAccountQueryPage()
    {
        InitializeComponent();
        ExternalLoginProvider.UpdateDisplay(true);
        InitUI();
    }

    /// <summary>
    /// Puts the page back at its first step: only the email-or-phone entry and the next arrow show,
    /// and both password fields are cleared, masked and hidden. Runs from the constructor and from
    /// the previous arrow.
    /// </summary>
    private void InitUI()
    {
        nextArrowImage.IsVisible = true;
        prevArrowImage.IsVisible = false;
        EmailOrPhoneEntry.Text = null;
        PasswordEntry.Text = null;
        PasswordEntry.IsPassword = true;
        ConfirmPasswordEntry.Text = null;
        ConfirmPasswordEntry.IsPassword = true;
        PasswordEntry.IsVisible = false;
        ConfirmPasswordEntry.IsVisible = false;
        RegisterOrLoginButton.IsVisible = false;
    }

    protected async void ExternalLoginProvider_ExternalProviderUpdated(object sender, EventArgs e)
    {
        // The details come from sender, not from e, so a sender of any other type throws
        // InvalidCastException.
        ExternalProviderDetails eventArgs = (ExternalProviderDetails)sender;
        string email = eventArgs.AuthenticationResult.Properties["email"];
        string generatedPassword = eventArgs.AuthenticationResult.Properties["password"];
        string schemeUsed = eventArgs.AuthenticationResult.Properties["scheme"];

        // Each value is escaped and a null becomes empty; externalProviderLogin=true separates
        // this route from the two manual ones below.
        await Shell.Current.GoToAsync($"{AppShell.InitialStoryBoardPageRoute}" +
                                          $"?email={Uri.EscapeDataString(email ?? string.Empty)}&" +
                                          $"password={Uri.EscapeDataString(generatedPassword ?? string.Empty)}&" +
                                          $"externalProviderLogin=true&" +
                                          $"scheme={Uri.EscapeDataString(schemeUsed ?? string.Empty)}");
    }

    private void PrevArrowTapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        InitUI();
    }

    private async void NextArrowTapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        if (_IsBusy == true)
        {
            return;
        }

        var rawInput = EmailOrPhoneEntry.Text?.Trim();
        // Escaped before the phone suffix is added, so the seed-data check gets the bare input
        // while the username check gets the suffixed form.
        string emailOrPhone = Uri.EscapeDataString(rawInput ?? string.Empty);

        if (string.IsNullOrEmpty(rawInput) ||
           (!AppHelper.IsValidEmailAddress(rawInput) && !AppHelper.IsValidPhoneNumber(rawInput)))
        {
            await DisplayAlert("Error", "Please enter your phone number or email.", "OK");
            return;
        }

        if (AppHelper.IsValidPhoneNumber(rawInput))
        {
            // For example, a phone input 5551234 becomes 5551234@ followed by
            // AppConfig.VirtualDomainName and .com for the username lookup.
            rawInput = rawInput + "@" + AppConfig.VirtualDomainName + ".com";
        }

        mainActivityIndicator.IsRunning = true;
        ExternalLoginProvider.IsEnabled = false;
        _IsBusy = true;
        bool usernameAvailable = await StaticReferences.HttpCommsObject.CheckForUsername("CheckIfUsernameExists/" + rawInput);
        var responseMessage = await StaticReferences.HttpCommsObject.GetEntityAnonymously("Authorize/CheckIfUserIsFromSchoolSeedData/" + emailOrPhone);
        bool isKnownUser = false;

        // Any success status marks the user as known; every other status leaves it false.
        if (responseMessage.IsSuccessStatusCode)
        {
            isKnownUser = true;
        }

        _IsBusy = false;
        ExternalLoginProvider.IsEnabled = true;
        mainActivityIndicator.IsRunning = false;
        RegisterOrLoginButton.IsVisible = true;

        // Register is offered only when the username is available and the user is not from seed
        // data. For example, available true with known true gives Login.
        if (usernameAvailable == true && isKnownUser == false)
        {
            PasswordEntry.IsVisible = true;
            ConfirmPasswordEntry.IsVisible = true;
            PasswordEntry.IsPassword = true;
            ConfirmPasswordEntry.IsPassword = true;
            RegisterOrLoginButton.Text = "Register";
        }
        else
        {
            PasswordEntry.IsVisible = true;
            ConfirmPasswordEntry.IsVisible = false;
            PasswordEntry.IsPassword = true;
            ConfirmPasswordEntry.IsPassword = true;
            RegisterOrLoginButton.Text = "Login";
        }
        prevArrowImage.IsVisible = true;
        nextArrowImage.IsVisible = false;
    }

    private async void OnRegisterOrLoginClicked(object sender, EventArgs e)
    {
        // The branch depends on the button text set by the next-arrow handler, so changing those
        // labels changes which path runs.
        if (RegisterOrLoginButton.Text == "Register")
        {
            string userpassword = PasswordEntry.Text;
            // A null password, or one shorter than AppConfig.MinUserPasswordLength, stops the
            // method before any navigation.
            if (String.IsNullOrEmpty(userpassword) || userpassword.Length < AppConfig.MinUserPasswordLength)
            {
                await Shell.Current.DisplayAlert("Input Error.", "Please enter a valid password (at least 6 characters).", "OK");
                return;
            }

            string confirmpassword = ConfirmPasswordEntry.Text;
            // The comparison is exact and case-sensitive, and a null confirmation never matches a
            // non-empty password.
            if (confirmpassword != userpassword)
            {
                await Shell.Current.DisplayAlert("Input Error.", "Password and Confirm password should be the same", "OK");
                return;
            }

            // Sends the entry text as typed, untrimmed and without the virtual-domain suffix,
            // rather than the value used in the server checks.
            await Shell.Current.GoToAsync(AppShell.InitialStoryBoardPageRoute +
                                            "?email=" + Uri.EscapeDataString(EmailOrPhoneEntry.Text ?? string.Empty) +
                                            "&password=" + Uri.EscapeDataString(userpassword));
        }
        else
        {
            string userpassword = PasswordEntry.Text;
            if (String.IsNullOrEmpty(userpassword) || userpassword.Length < AppConfig.MinUserPasswordLength)
            {
                await Shell.Current.DisplayAlert("Input Error.", "Please enter a valid password (at least 6 characters).", "OK");
                return;
            }

            await Shell.Current.GoToAsync(AppShell.InitialStoryBoardPageRoute +
                                            "?email=" + Uri.EscapeDataString(EmailOrPhoneEntry.Text ?? string.Empty) +
                                            "&password=" + Uri.EscapeDataString(userpassword));
        }
    }
}
