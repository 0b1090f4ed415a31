/*
 * Adapts the authentication page to serve as one step of a storyboard flow run by a
 * GenericStoryBoardPage host. A successful OTP verification moves the host straight to its next
 * page. Next holds the user on this step until OTPVerified is set.
 */
using TalvoTec;
using System.Threading.Tasks;
using TalvoTec.Custom.Pages.Authentication;
using UtilitiesNET;

namespace TalvoTec.Custom.AccountTemplates.Views.StoryBoards.FirstUse
{
    using Microsoft.Maui.Controls;
    using TalvoTec.Custom.Interfaces;
    using TalvoTec.Custom.Pages.StoryBoards;

    public class InitialAuthenticationPage : AuthenticationPage, IStoryBoardPage
    {
        #region IStoryBoardPage
        public View RootView { get; set; }

        private GenericStoryBoardPage _StoryBoardHostPage;
        public GenericStoryBoardPage StoryBoardHostPage
        {
            get => _StoryBoardHostPage;
            // Assigning the host also sends alerts and the activity indicator through it, and
            // reading mainActivityIndicator here means a null host throws.
            set
            {
                _StoryBoardHostPage = value;
                DisplayHelper = StoryBoardHostPage;
                ActivityIndicatorHelper = StoryBoardHostPage.mainActivityIndicator;
            }
        }
        #endregion

        public InitialAuthenticationPage(AuthenticationParameters authenticationParameters = null) : base(authenticationParameters)
        {
            RootView = mainGrid;

            // The handler calls StoryBoardHostPage, so the host must be assigned before any OTP
            // verification fires.
            this.OTPVerificationEvent += InitialAuthenticationPage_OTPVerificationEvent;
        }

        private void InitialAuthenticationPage_OTPVerificationEvent(object? sender, EventArgs e)
        {
            StoryBoardHostPage.MoveToNextPage();
        }

        public async Task<bool> Back()
        {
            // Return true, because the intent is to go out of the app
            return true;
        }

        public async Task<bool> Next()
        {
            // On false the alert is shown and the caller is told not to advance.
            if (!OTPVerified)
            {
                await DisplayHelper.DisplayAlert("Verification Needed", "Cannot proceed without verification.", "OK");
                return false;
            }

            return true;
        }

        public async Task PreLoadData(dynamic Model)
        {

        }
    }
}
