/*
 * View model for one staff member's edit and read-only views. It sends role changes to the
 * StaffMembers endpoints. UpdateRemoteModel builds a post DTO from the added, removed and updated
 * role lists in StaffItemDetailViewModel, then sends it with the current user's JWT. For a new
 * member it also texts an auth code. DeleteRemoteModel marks every role as removed and then reuses
 * the same update path. StaffItemDetailViewModel and BranchDTO must be set before these calls.
 */
using System;
using System.ComponentModel.DataAnnotations;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.Pages;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.Pages.SubViews;
using TalvoTec.Custom.ViewModels.StaffViewModels;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace TalvoTec.Custom.ViewModels
{
    public class StaffMemberViewModel : ModelViewViewModel
    {
        public override View RootView { get; set; }
        public override View RootViewReadOnly { get; set; }

        public override object Model { get; set; }
        public override string ModelPK { get; set; }
        public override string JWT { get; set; }

        public StaffInfoForBranchDTO BranchDTO { get; set; }

        public StaffItemDetailPostDTO StaffMemberItemDetailDTO =>
            Model as StaffItemDetailPostDTO;

        private StaffItemDetailViewModel _staffItemDetailViewModel;
        public virtual StaffItemDetailViewModel StaffItemDetailViewModel
        {
            get => _staffItemDetailViewModel;
            set => _staffItemDetailViewModel = value;
        }

        public StaffMemberView MainStaffMemberView => RootView as StaffMemberView;
        public StaffMemberViewReadOnly MainStaffMemberViewReadOnly => RootViewReadOnly as StaffMemberViewReadOnly;

        public override string EndPointGet { get; set; } = "StaffMembers/GetStaffMember/";
        public override string EndPointPost { get; set; } = "StaffMembers/AddStaffMember/";
        public override string EndPointDelete { get; set; } = "StaffMembers/DeleteStaffMember/";
        public override string EndPointPut { get; set; } = "StaffMembers/UpdateStaffMember/";

        public StaffMemberViewModel() { }

        /// <summary>
        /// Binds the edit view to the detail view model, and binds the read-only view too only for
        /// an existing member, meaning ModelId is not 0. It then returns the detail view model.
        /// </summary>
        public override async Task<object> UpdateLocalModel()
        {
            (MainStaffMemberView).BindingContext =
                StaffItemDetailViewModel;

            if (StaffItemDetailViewModel.TappedStaffMember.ModelId != 0)
                (MainStaffMemberViewReadOnly).BindingContext =
                    StaffItemDetailViewModel;

            return StaffItemDetailViewModel;
        }

        public override async Task<bool> UpdateRemoteModel()
        {
            // The three role lists are read into the DTO before AlignStaffList is called.
            Model = new StaffItemDetailPostDTO
            {
                BranchId =
                    BranchDTO.BranchId.Value,

                AddedStaffDTOsForThisMember =
                    StaffItemDetailViewModel.GetAddedRolesList(),

                RemovedStaffDTOsForThisMember =
                    StaffItemDetailViewModel.GetRemovedRolesList(),

                UpdatedStaffDTOsForThisMember =
                    StaffItemDetailViewModel.GetUpdatedRolesList()
            };

            StaffItemDetailViewModel.AlignStaffList();

            ModelPK = StaffItemDetailViewModel.TappedStaffMember.ModelId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

            // A ModelId of 0 becomes "0", which marks a member not yet stored. This check is
            // captured before the send.
            bool isNewModel = ModelPK == "0" || ModelPK == "";

            bool res = await UpdateServerWithModelInfo(StaffMemberItemDetailDTO);

            if (res)
            {
                // Only a newly created member receives the SMS auth code along with its active
                // roles. The modal page's UI stays frozen while the code is sent.
                if(isNewModel)
                {
                    ModelViewPage.CurrentModalViewPage.FreezeUI();
                    await StaffRegistrationHelper.SendAuthCodeViaSmsToStaffMember(StaffItemDetailViewModel.TappedStaffMember.ContactNumber, StaffItemDetailViewModel.GetActiveStaffRolesInfo());
                    ModelViewPage.CurrentModalViewPage.UnFreezeUI();
                }
            }

            return res;
        }

        public override async Task<bool> DeleteRemoteModel()
        {
            ModelPK = StaffItemDetailViewModel.TappedStaffMember.ModelId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

            // Mark everything as removed
            StaffItemDetailViewModel.RemoveAllStaffRoles();

            // Deletion goes through the update path, which builds the DTO after all roles have
            // been marked removed.
            return await UpdateRemoteModel();
        }

        public override bool IsModelValid()
        {
            var dto = Model as StaffItemDetailPostDTO;

            // A new member must carry at least one added role, while an existing member may send
            // empty lists.
            if (ModelPK == "0" || ModelPK == "")
            {
                if (dto == null ||
                    dto.AddedStaffDTOsForThisMember == null ||
                    dto.AddedStaffDTOsForThisMember.Count == 0)
                {
                    return false;
                }
            }

            return IsStaffDTOListValid(dto.AddedStaffDTOsForThisMember)
                && IsStaffDTOListValid(dto.RemovedStaffDTOsForThisMember)
                && IsStaffDTOListValid(dto.UpdatedStaffDTOsForThisMember);
        }

        /// <summary>
        /// A null or empty list counts as valid. Otherwise every StaffDTO must pass its own
        /// IsModelValid, and the first failure returns false.
        /// </summary>
        private bool IsStaffDTOListValid(List<StaffDTO> staffList)
        {
            if (staffList != null && staffList.Count > 0)
            {
                foreach (var staffDTO in staffList)
                {
                    if (!staffDTO.IsModelValid())
                        return false;
                }
            }

            return true;
        }
    }
}
