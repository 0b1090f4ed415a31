/*
 * Runs the first step of account recovery: the user either gets their username emailed to them or
 * has a one-time PIN sent and then confirms it. The page can stand alone or sit inside a
 * storyboard host, and the host's setter moves alerts and the busy indicator onto the host page. A
 * successful send stores the returned AuthGuid, which PIN verification needs later. After the PIN
 * is confirmed, the username is written into the shared RecoveryParameters and the host advances
 * to the next page.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using ModelsSharedProject;

namespace TalvoTec.Custom.Pages.Authentication;

public partial class RecoveryOptionsPage : ContentPage, IStoryBoardPage, IStandAloneAndStoryBoardPage
{
    public View RootView { get; set; } = null;
    private GenericStoryBoardPage _StoryBoardHostPage = null;
    /// <summary>
    /// Once this page is hosted, DisplayHelper and ActivityIndicatorHelper point at the host, no
    /// longer at the controls the constructor assigned.
    /// </summary>
    public GenericStoryBoardPage StoryBoardHostPage
    {
        get => _StoryBoardHostPage;

        set
        {
            _StoryBoardHostPage = value;
            DisplayHelper = StoryBoardHostPage;
            ActivityIndicatorHelper = StoryBoardHostPage.mainActivityIndicator;
        }
    }

    public Page DisplayHelper { get; set; }
    public ActivityIndicator ActivityIndicatorHelper { get; set; }
    /// <summary>
    /// Holds the value returned by a send call; ConfirmOTPButtonClicked passes it to VerifyOTP to
    /// tie the entered PIN to that request.
    /// </summary>
    private string AuthGuid = "";
    private RecoveryParameters _RecoveryParameters;

    public RecoveryOptionsPage(RecoveryParameters recoveryParameters)
	{
		InitializeComponent();
        // The page starts in email-based username recovery mode.
        UsernameRadioButton.IsChecked = true;
        DisplayHelper = this;
        ActivityIndicatorHelper = mainActivityIndicator;
        RootView = mainGrid;
        _RecoveryParameters = recoveryParameters;
    }

    #region Initial Questions Section

    /// <summary>
    /// When checked, the user types an email and is sent their username. When unchecked, the user
    /// types a username and is sent a PIN.
    /// </summary>
    private void UsernameRadioButton_CheckChanged(object sender, CheckedChangedEventArgs e)
    {
        if (UsernameRadioButton.IsChecked)
        {
            EmailOrUsernameEntry.Placeholder = "Enter Email Address";
            RecoverButton.Text = "Recover";
        }
        else
        {
            EmailOrUsernameEntry.Placeholder = "Enter Username";
            RecoverButton.Text = "Send PIN";
        }
    }

    private async void RecoverButton_Clicked(object sender, EventArgs e)
    {
        await Animator.SpongeEffect(sender);

        if (UsernameRadioButton.IsChecked)
        {
            // Its an email based username recovery.
            if (string.IsNullOrEmpty(EmailOrUsernameEntry.Text))
            {
                await DisplayHelper.DisplayAlert("Incorrect Email", "Email cannot be empty", "OK");
                return;
            }
            else
            {
                AuthGuid = await AuthenticationHelper.SendUsernameToRegisteredEmail(mainActivityIndicator, EmailOrUsernameEntry.Text);
                await DisplayHelper.DisplayAlert("Email Sent", "The username was sent to this email address, if the email address was a registered one. Please check your email.", "OK");
                // The page may have been shown modally or pushed, so the modal stack decides which
                // pop closes it.
                if (Shell.Current.Navigation.ModalStack.Contains(this))
                {
                    await Shell.Current.Navigation.PopModalAsync();
                }
                else
                {
                    await Shell.Current.Navigation.PopAsync();
                }

                return;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(EmailOrUsernameEntry.Text))
            {
                await DisplayHelper.DisplayAlert("Incorrect Username", "Username cannot be empty", "OK");
                return;
            }

            // The channel is passed as the string "Email" or "Sms".
            if (OTPtoEmailRadioButton.IsChecked)
            {
                AuthGuid = await AuthenticationHelper.SendOTPToRegisteredDestination(mainActivityIndicator, EmailOrUsernameEntry.Text, "Email");
            }
            else
            {
                AuthGuid = await AuthenticationHelper.SendOTPToRegisteredDestination(mainActivityIndicator, EmailOrUsernameEntry.Text, "Sms");
            }

            // The question section is swapped for the PIN entry section, whatever the send result
            // was.
            VerticalStackLayoutOne.IsVisible = false;
            VerticalStackLayoutTwo.IsVisible = true;
        }
    }

    #endregion

    #region OTP Verification Section

    private void OTPEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // The confirm button is enabled only at an exact length match. If OTPLength were 6, five
        // characters keep it disabled, six enable it, and a seventh disables it again.
        if(OTPEntry.Text.Length == ModelsSharedProject.AppConfig.OTPLength)
        {
            ConfirmOTPButton.IsEnabled = true;
        }
        else
        {
            ConfirmOTPButton.IsEnabled = false;
        }
    }

    private async void ConfirmOTPButtonClicked(object sender, EventArgs e)
    {
        await Animator.SpongeEffect(sender);
        ActivityIndicatorHelper.IsRunning = true;
        var result = await AuthenticationHelper.VerifyOTP(DisplayHelper, ActivityIndicatorHelper, AuthGuid, OTPEntry.Text);
        ActivityIndicatorHelper.IsRunning = false;
        if (result)
        {
            // The username is stored in the shared parameters before advancing, so later
            // storyboard pages can use it.
            _RecoveryParameters.Username = EmailOrUsernameEntry.Text;
            StoryBoardHostPage.MoveToNextPage();
        }
    }


    #endregion



    /// <summary>
    /// Next and Back always return true, so this page never blocks storyboard navigation.
    /// PreLoadData does nothing.
    /// </summary>
    public async Task<bool> Next()
    {
        return true;
    }

    public async Task<bool> Back()
    {
        return true;
    }

    public async Task PreLoadData(object Model)
    {
    }
}
