/*
 * Adapts the login page to serve as one step of a storyboard flow. The constructor marks the page
 * as the initial login page and shows SwitchLabel. It also subscribes to the LoginPage validation
 * events, whose handlers here do nothing. After a login succeeds, GetTargetPageOnLogInSuccess
 * enables or disables the login and register controls to match LoginPage.IsLoggedIn, then advances
 * the host. Next blocks progress while the user is not logged in.
 */
using TalvoTec.Custom.Pages.Authentication;

namespace TalvoTec.Custom.AccountTemplates.Views.StoryBoards.FirstUse
{
    using TalvoTec.Custom.Interfaces;
    using TalvoTec.Custom.Pages.StoryBoards;
    using Microsoft.Maui.Controls;
    using System.Threading.Tasks;

    public class InitialLoginPage : LoginPage, IStoryBoardPage
    {
        /// <summary>
        /// Only PreLoadData touches this flag, setting it on the first call and leaving it set
        /// afterwards.
        /// </summary>
        bool AnimationComplete;
        #region IStoryBoardPage
        public View RootView { get; set; }

        private GenericStoryBoardPage _StoryBoardHostPage;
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
        #endregion

        /// <summary>
        /// The base constructor gets no parameters, and _authenticationParameters is assigned after
        /// SwitchView runs. Anything either of them reads from that field sees its earlier value.
        /// </summary>
        public InitialLoginPage(AuthenticationParameters authenticationParameters) : base()
        {
            SwitchView();
            RootView = mainGrid;
            this.IsInitialLoginPage = true;
            this.SwitchLabel.IsVisible = true;
            _authenticationParameters = authenticationParameters;

            LoginPage.MobileNumberValidated += InitialLoginPage_MobileNumberValidated;
            LoginPage.EmailValidated += InitialLoginPage_EmailValidated;
        }

        private void InitialLoginPage_EmailValidated(object? sender, EventArgs e)
        {
        }

        private void InitialLoginPage_MobileNumberValidated(object? sender, EventArgs e)
        {
        }

        public override async Task GetTargetPageOnLogInSuccess()
        {
            // While logged in, both buttons are disabled and SwitchLabel is hidden, which stops a
            // second login or registration from this step.
            if (LoginPage.IsLoggedIn)
            {
                logInSubView.LoginButton.IsEnabled = false;
                registrationSubView.RegisterButton.IsEnabled = false;
                SwitchLabel.IsVisible = false;
            }
            else
            {
                logInSubView.LoginButton.IsEnabled = true;
                registrationSubView.RegisterButton.IsEnabled = true;
                SwitchLabel.IsVisible = true;
            }
            
            // The host advances in both branches, including when IsLoggedIn is false.
            StoryBoardHostPage.MoveToNextPage();
        }

        public async Task<bool> Next()
        {
            // Checked against the LoginPage type rather than this instance.
            if (!LoginPage.IsLoggedIn)
            {
                await DisplayHelper.DisplayAlert("Login Required", "Please login before proceeding to the next stage.", "OK");
                return false;
            }

            return true;
        }

        public async Task<bool> Back()
        {
            // Allow navigating out of the app
            return true;
        }

        public async Task PreLoadData(dynamic Model)
        {
            // Model is ignored; only the flag changes.
            if (!AnimationComplete)
            {
                AnimationComplete = true;
            }
        }
    }
}
