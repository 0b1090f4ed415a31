/*
 * Shows a staff member's details for a branch. The constructor takes two JSON copies, one of the
 * detail view model and one of the branch DTO. Reset rebuilds both from JSON and builds a
 * StaffMemberViewModel keyed by the tapped member's ModelId. An existing member opens read-only,
 * and a new member opens with the form already editable.
 */
using Newtonsoft.Json;

using TalvoTec.Custom.Pages.SubViews;

using CustomModelViewPage = TalvoTec.Custom.ModelViews.ModelViewPage;
using CustomViewModel = TalvoTec.Custom.ViewModels.ModelViewViewModel;

using CustomViewModels = TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using TalvoTec.Custom.ViewModels.StaffViewModels;
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject;

namespace TalvoTec.Custom.ModelViews
{
    public class StaffMemberModelViewPage : CustomModelViewPage
    {
        /// <summary>
        /// Serialised on its own so that Reset can give the view model a fresh branch copy next to
        /// the fresh detail copy.
        /// </summary>
        private string OriginalBranchModel;

        public override CustomViewModel MVVM { get; set; }
        public StaffMemberModelViewPage(StaffInfoForBranchDTO _newBranch,
            StaffItemDetailViewModel staffItemDetailViewModel)
        {
            OriginalViewModel = JsonConvert.SerializeObject
                (staffItemDetailViewModel, AppConfig.JsonSerializerSettings);

            // Taken in the constructor, so changes to the caller's DTO after this point do not
            // reach the page.
            OriginalBranchModel = JsonConvert.SerializeObject
                (_newBranch, AppConfig.JsonSerializerSettings);

            Reset();
        }

        #region Initializers and page setup

        #region Start Actions

        protected override void Reset()
        {
            StaffInfoForBranchDTO staffInfoForBranch = JsonConvert.DeserializeObject<StaffInfoForBranchDTO>
                (OriginalBranchModel, AppConfig.JsonSerializerSettings);

            StaffItemDetailViewModel _staffItemDetailViewModel = JsonConvert.DeserializeObject<StaffItemDetailViewModel>
                (OriginalViewModel, AppConfig.JsonSerializerSettings);

            Title = "Staff Details";

            MVVM = new CustomViewModels.StaffMemberViewModel
            {
                ModelPK = _staffItemDetailViewModel.TappedStaffMember.ModelId.ToString(),
                JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
                DisplayHelper = this,

                HostModelViewPage = this,

                StaffItemDetailViewModel = _staffItemDetailViewModel,
                BranchDTO = staffInfoForBranch,
                RootView = new StaffMemberView(_staffItemDetailViewModel),
                RootViewReadOnly = new StaffMemberViewReadOnly(_staffItemDetailViewModel),
            };

            //register events and customizations and bind view model
            RegisterRootViewEvents(_staffItemDetailViewModel);
            // Disabled by default, and the new-member case below turns it back on.
            MVVM.RootView.IsEnabled = false;

            // For a new member the form opens editable, the edit/discard button is hidden and save
            // is shown.
            if (_staffItemDetailViewModel.IsNewStaffMember)
            {
                MVVM.RootView.IsEnabled = true;
                HideEditDiscardButton = true;
                HideSaveButton = false;
            }
        }

        #endregion

        #endregion
    }
}
