/*
 * Story-board page for the first account step, with a view model keyed to the signed-in account's
 * primary key and JWT. The sign-in parameters are kept as a JSON snapshot for Reset, and
 * PreLoadData copies their mobile number and email into the loaded user. Assigning the host page
 * sends display messages to it.
 */
using TalvoTec.Custom.AccountTemplates.Views.Pages;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Authentication;
using TalvoTec.Custom.Pages.StoryBoards;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Concrete;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.AccountTemplates.Views.StoryBoards.FirstUse
{
    /// <summary>
    /// First-run account step: pre-fills contact details from sign-in and records that the step was
    /// passed, undone when the save fails.
    /// </summary>
    public class InitialUserModelViewPage : UserModelViewPage, IStoryBoardPage
    {
        /// <summary>
        /// Serialized copy of the constructor's parameters, kept apart from the live property that
        /// PreLoadData reads.
        /// </summary>
        private string OriginalAuthenticationParameters;

        private GenericStoryBoardPage _StoryBoardHostPage;

        public AuthenticationParameters AuthenticationParameters { get; set; }

        public View RootView { get => MVVM.RootView; }

        public InitialUserModelViewPage(AuthenticationParameters authenticationParameters = null)
        {
            OriginalAuthenticationParameters = JsonConvert.SerializeObject(authenticationParameters, AppConfig.JsonSerializerSettings);
            AuthenticationParameters = authenticationParameters;
        } //EOConstructor

        protected override void Reset()
        {
            base.Reset();
            HideEditDiscardButton = true;
            RootView.IsEnabled = true;
            // Deserializing creates a new object, so any edits made to AuthenticationParameters
            // after construction are discarded here.
            if (OriginalAuthenticationParameters != null)
            {
                AuthenticationParameters = JsonConvert.DeserializeObject<AuthenticationParameters>(OriginalAuthenticationParameters, AppConfig.JsonSerializerSettings);
            } //EOIf
        } //EOPrivateMethod

        protected override void AssignViewModel()
        {
            // Both the key and the JWT come from the locally stored main account, so the view
            // model always works on the signed-in user's record.
            MVVM = new InitialUserViewModel()
            {
                ModelPK = StaticReferences.DataBase.MainUserInfoAccount.UserTablePK,
                JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
                DisplayHelper = this,
                HostModelViewPage = this,
                RootView = MainUserView,
                RootViewReadOnly = MainUserViewReadOnly
            };
        } //EOPrivateMethod

        public GenericStoryBoardPage StoryBoardHostPage { get => _StoryBoardHostPage; 
            set 
            {
                _StoryBoardHostPage = value;
                // This setter dereferences MVVM, so it must run after AssignViewModel has created
                // the view model; the page and the view model then both report through the host.
                this.DisplayHelper = StoryBoardHostPage;
                this.MVVM.DisplayHelper = StoryBoardHostPage;
            } 
        }

        public async Task<bool> Next()
        {
            var AppState = StaticReferences.DataBase.MainAppState;

            // The flag is saved locally before the remote update, which reads it once the save
            // succeeds, and is cleared again when UpdateRemoteModel returns false.
            AppState.HasInitialAccountPageBeenCrossed = true;

            await StaticReferences.DataBase.UpdateAppStateLocallyAsync(AppState);

            if (!await MVVM.UpdateRemoteModel())
            {
                AppState.HasInitialAccountPageBeenCrossed = false;
                await StaticReferences.DataBase.UpdateAppStateLocallyAsync(AppState);
                return false;
            } //EOIf

            return true;
        } //EOMethod

        public async Task<bool> Back()
        {
            // Leaving this step is always allowed, and nothing that Next saved is rolled back.
            return true;
        } //EOMethod

        public async Task PreLoadData(object Model)
        {
            // The base load runs first so that the sign-in values written below are not
            // overwritten by the loaded record; the Model argument is not used.
            await PreLoadData();

            // Without sign-in parameters the loaded contact details stay unchanged; the casts
            // assume the loaded model is a User.
            if (AuthenticationParameters != null)
            {
                (MVVM.Model as User).PersonalDetail.ContactNumber = AuthenticationParameters.MobileNumber;
                (MVVM.Model as User).PersonalDetail.EmailAddress = AuthenticationParameters.EmailAddress;
            } //EOIf
        } //EOMethod
    } //EOClass
} //EONamespace
