/*
 * Base for edit screens that hold one model and sync it with a server through
 * ModelControllerHelper. Subclasses supply the endpoints, key, token, model and views, and the
 * shared methods use them. A save validates through IsModelValid, posts or puts, renews the token,
 * shows an alert and raises ModelAddedOrUpdated. A delete calls the delete endpoint and reports by
 * result code. Save alerts go through Shell.Current, while delete alerts go to the page passed in.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.AccountTemplates.Services;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ModelControllers;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.Pages;
using ModelsSharedProject.DataModels.Custom.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TalvoTec.Custom.ViewModels
{
    /// <summary>
    /// Base for edit screens: empty or "0" ModelPK means POST to EndPointPost, anything else means
    /// PUT to EndPointPut with ModelPK.
    /// </summary>
    public abstract class ModelViewViewModel : INotifyPropertyChanged, IModelValidator
    {
        /// <summary>
        /// Raised only after a save or delete the server accepted, never on a validation or server
        /// failure.
        /// </summary>
        public event EventHandler? ModelAddedOrUpdated;
        public abstract View RootView { get; set; }
        public abstract View RootViewReadOnly { get; set; }

        public abstract Task<bool> UpdateRemoteModel();
        public abstract Task<bool> DeleteRemoteModel();
        public abstract Task<object> UpdateLocalModel();

        public abstract string EndPointGet { get; set; }   
        public abstract string EndPointPost { get; set; }
        public abstract string EndPointPut { get; set; }
        public abstract string EndPointDelete { get; set; }
        /// <summary>
        /// Compared as raw text: only "0" or "" picks the create path, so "12" goes to EndPointPut
        /// with "12" appended.
        /// </summary>
        public abstract string ModelPK { get; set; }
        public abstract string JWT { get; set; }
        public abstract object Model { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;
        public virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private Page _DisplayHelper;
        public Page DisplayHelper
        {
            get => _DisplayHelper;
            set
            {
                _DisplayHelper = value;
                OnPropertyChanged(nameof(DisplayHelper));
            }
        }

        /// <summary>
        /// The default does no checks and returns true.
        /// </summary>
        public virtual async Task<bool> RunDeletePreRequisites() { return true; }

        /// <summary>
        /// Set only by UpdateServerWithModelInfo. It holds null when the helper returned no
        /// response, and a delete leaves it unchanged.
        /// </summary>
        protected System.Net.Http.HttpResponseMessage LastHTTPResponseMessage { get; set; }

        public ModelViewPage HostModelViewPage { get; set; }

        /// <summary>
        /// Uses the current EndPointGet, ModelPK and JWT, so those must be set first. It only
        /// returns the fetched model, and binding it to the view is up to the caller.
        /// </summary>
        public async Task<T> UpdateUIWithLatestServerModelInfo<T>()
        {
            return await ModelControllerHelper.GetLatestServerModelInfo<T>(EndPointGet, ModelPK, JWT);
        }

        /// <summary>
        /// With no HostModelViewPage set, this and UnFreezeHostPage do nothing. Callers pair them
        /// so the page is not left frozen.
        /// </summary>
        protected void FreezeHostPage()
        {
            HostModelViewPage?.FreezeUI();
        }

        protected void UnFreezeHostPage()
        {
            HostModelViewPage?.UnFreezeUI();
        }

        /// <summary>
        /// Validation runs first, so nothing is sent for an invalid model. A non-null response
        /// counts as success whatever its status code.
        /// </summary>
        public async Task<bool> UpdateServerWithModelInfo<T>(T Model)
        {
            if (!IsModelValid())
            {
                await Shell.Current.DisplayAlert("Input Required", "Please fill in the required fields before saving.", "OK");
                return false;
            }

            // Only the PUT call also receives DisplayHelper, so the POST call gets no page from
            // here.
            if (ModelPK == "0" || ModelPK == "")
            {
                LastHTTPResponseMessage = await ModelControllerHelper.PostModelInfoToServer(Model, EndPointPost, JWT);
            }
            else
            {
                LastHTTPResponseMessage = await ModelControllerHelper.UpdateModelAtServer(Model, DisplayHelper, EndPointPut, ModelPK, JWT);
            }

            if (LastHTTPResponseMessage != null)
            {
                UserAccountInfo? refUser = TalvoTec.Custom.AccountTemplates.StaticReferences.DataBase.MainUserInfoAccount;
                // The session token is renewed after every successful save, and JWT takes the
                // refreshed token from the account.
                await Registration.RunUserJWTSequenceAsync(refUser, true);

                JWT = refUser.JWTToken;
                // The success alert shows only after the token sequence has finished, so JWT is
                // already renewed when the user sees it.
                await Shell.Current.DisplayAlert("Success", "Data updated successfully.", "OK");

                // Raised with null sender and args, so handlers cannot rely on either.
                ModelAddedOrUpdated?.Invoke(null, null);

                return true;
            }
            else
            {
                await Shell.Current.DisplayAlert("Operation Failed", "Data could not be updated at server. Please try later.", "OK");
                return false;
            }
        }

        /// <summary>
        /// The parameter hides the DisplayHelper property, so alerts go to the page passed in.
        /// </summary>
        public async Task<bool> DeleteModelFromServer(Page DisplayHelper)
        {
            // Only 2 counts as success. 0 shows a failure alert, and any other code returns false
            // with no message.
            int res = await ModelControllerHelper.DeleteModelFromServer(DisplayHelper, EndPointDelete, ModelPK, JWT);

            if (res == 2)
            {
                await DisplayHelper.DisplayAlert("Success", "Data deleted successfully.", "OK");
                ModelAddedOrUpdated?.Invoke(null, null);
                return true;
            }
            else if (res == 0)
            {
                await DisplayHelper.DisplayAlert("Operation Failed", "Data could not be deleted at server. Please try later.", "OK");
            }

            return false;
        }
        protected ModelViewViewModel()
        {
        }

        /// <summary>
        /// The base accepts any model, so subclasses that do not override this send every save.
        /// </summary>
        public virtual bool IsModelValid()
        {
            return true;
        }
    }


}
