/*
 * Sets a new password for the user being recovered, whose username arrives in RecoveryParameters
 * at construction. The submit handler checks the password length and confirmation, then posts the
 * new password with the virtual account's token, flagged as a recovery token. It reports the
 * result and pops the page. The page works both on its own and inside a storyboard host. Alerts
 * and the spinner go through DisplayHelper and ActivityIndicatorHelper, which point at this page
 * until StoryBoardHostPage is set and at the host after that. The storyboard hooks Back, Next and
 * PreLoadData do no work, and Back and Next always return true.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using System;
using System.Threading.Tasks;

namespace TalvoTec.Custom.Pages.Authentication
{
    /// <summary>
    /// Carries the username of the account being recovered from the earlier step into this page.
    /// </summary>
    public class RecoveryParameters
    {
        public string Username { get; set; }
    }
    //--------------------------
    public partial class PasswordResetPage : ContentPage, IStoryBoardPage, IStandAloneAndStoryBoardPage
    {
        private GenericStoryBoardPage _StoryBoardHostPage = null;
        RecoveryParameters _RecoveryParameters = null;
        //-----------------------------
        public View RootView { get ; set ; }
        public GenericStoryBoardPage StoryBoardHostPage
        {
            get => _StoryBoardHostPage;
            // The host must be non-null, because its activity indicator is read immediately to
            // redirect alerts and the spinner to it.
            set
            {
                _StoryBoardHostPage = value;
                DisplayHelper = StoryBoardHostPage;
                ActivityIndicatorHelper = StoryBoardHostPage.mainActivityIndicator;
            }
        }
        
        public Page DisplayHelper { get; set; }
        public ActivityIndicator ActivityIndicatorHelper { get; set; }
        //-----------------------------
        public PasswordResetPage(RecoveryParameters recoveryParameters)
        {
            InitializeComponent();
            // These defaults make the page work standalone, before any storyboard host is
            // assigned.
            DisplayHelper = this;
            ActivityIndicatorHelper = mainActivityIndicator;
            RootView = mainGrid;
            _RecoveryParameters = recoveryParameters;
        }
        //-------------------------------
        public async Task<bool> Back()
        {
            return true;
        }
        public async Task<bool> Next()
        {
            return true;
        }

        public async Task PreLoadData(object Model)
        {
            return;
        }

        private async void SubmitButton_Clicked(object sender, EventArgs e)
        {
            // Null, empty or shorter than AppConfig.MinUserPasswordLength fails; for example, with
            // a minimum of 6, "abc12" (5 characters) is rejected.
            if (string.IsNullOrEmpty(RegistrationPasswordEntry.Text) || RegistrationPasswordEntry.Text.Length < AppConfig.MinUserPasswordLength)
            {
                await DisplayHelper.DisplayAlert("Input Error.", "Please enter a valid password (at least 6 characters).", "OK");
                return;
            }
            // This is an exact string comparison, so passwords that differ only in letter case
            // count as a mismatch.
            if(RegistrationPasswordEntry.Text != RegistrationConfirmPasswordEntry.Text)
            {
                await DisplayHelper.DisplayAlert("Input Error.", "Passwords don't match. Please make sure you enter the same password in both entries.", "OK");
                return;
            }

            ActivityIndicatorHelper.IsRunning = true;
            HttpResponseMessage responseMessage = await StaticReferences.HttpCommsObject.PostEntity<ResetPasswordViewModel>(new ResetPasswordViewModel() { Username = _RecoveryParameters.Username,  NewPassword = RegistrationPasswordEntry.Text}, "Account/ResetPassword", StaticReferences.DataBase.VirtualUserInfoAccount.JWTToken, AuthenticationTypes.RecoveryToken);

            // The spinner is stopped before any alert, so it does not keep running behind the
            // dialog.
            ActivityIndicatorHelper.IsRunning = false;

            if (responseMessage.IsSuccessStatusCode)
            {
                await DisplayHelper.DisplayAlert("Success", "Password changed successfully.", "OK");
            }
            else
            {
                await DisplayHelper.DisplayAlert("System Error", "Password could not be changed. Please try again", "OK");
            }
            // The page is popped after either outcome, so after a failure the user must start the
            // reset again.
            await Shell.Current.Navigation.PopAsync();
        }
    }
}
