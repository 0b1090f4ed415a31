/*
 * Connects a signed-in staff member to a school branch and lists the branches they already belong
 * to. A PIN is first tried as a personal staff PIN. If the server returns nothing, it is retried
 * as a school PIN for the current role. Any branch found is kept in NewBranch and marks the PIN as
 * verified. PinPrompt relies on that state: after a successful prompt, and when
 * RegisterOnSuccessfullPin is set, it may post the branch id to add the staff member and then
 * refreshes. Loading the collection fetches the branches plus the person record and rebuilds
 * ModelsCollection from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Helpers;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace TalvoTec.Custom.ViewModels.Abstract
{
    /// <summary>
    /// A base class for StaffMemberRegistrationViewModel pages to enable
    /// Guardians, Teachers or Direstors to register their with a school.
    /// </summary>
    public abstract class StaffMemberRegistrationViewModel<T>
        : ModelViewHostViewModel
    {
        public ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Branch
            NewBranch { get; set; }

        protected DataBaseModel StaffMember { get; set; }

        /// <summary>
        /// Applys to Guardian, Teacher or Director only.
        /// </summary>
        public virtual string PersonRole { get; set; }

        public virtual string BranchInfoEndpoint
        {
            // With PersonRole "Teacher" this yields
            // "StaffMembers/GetAllBranchesForThisStaffMember/Teacher"; a null role concatenates as
            // an empty string.
            get { return "StaffMembers/GetAllBranchesForThisStaffMember/" + PersonRole; }
        }

        /// <summary>
        /// The role is appended with no separator, so "Teacher" gives
        /// "StaffMembers/AddSchoolTeacher".
        /// </summary>
        public virtual string AddStaffMemberEndpoint
            { get { return "StaffMembers/AddSchool"+ PersonRole; } }

        public virtual string StaffPersonalPinVerificationEndPoint { get; set; }
            = "StaffMembers/ConnectStaffMemberUsingPinCode";

        public StaffMemberRegistrationViewModel()
        {
            // Set in the constructor so the fallback school lookup in VerifyPin has its route
            // before any PIN is checked.
            PinVerificationEndPoint = "Schools/GetSchoolUsingPinCode";
        }

        protected override async Task<bool> VerifyPin(string pinCode)
        {
            Branch Branch = null;
            var jwt = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            // The PIN is first tried as a personal staff PIN, which returns both the staff record
            // and its branch in one reply.
            var getStaffBranch = await StaticReferences.HttpCommsObject
                .PostEntityGetEntity<StaffPinCodeDTO, Tuple<StaffMember, Branch>>(
                new StaffPinCodeDTO() { PinCode = pinCode}, StaffPersonalPinVerificationEndPoint,jwt);

            //Only check for teacher role if this is not a successfull verification.
            if (getStaffBranch.Object == null)
            {
                // As the fallback, the PIN is treated as a school PIN for this role: PIN "1234"
                // with role "Teacher" requests "Schools/GetSchoolUsingPinCode/1234/Teacher", and
                // StaffMember is left unchanged.
                Branch = (await StaticReferences.HttpCommsObject
                .GetEntity<Branch>(PinVerificationEndPoint + "/" + pinCode + "/" + PersonRole,jwt)).Object;
            }
            else
            {
                // The personal PIN linked the user to a branch, so the active user's roles are
                // refreshed before the staff record and branch are stored.
                await AuthenticationHelper.UpdateActiveUserRoles();
                Branch = getStaffBranch.Object.Item2;
                StaffMember = getStaffBranch.Object.Item1;
            }

            // Only a found branch marks the PIN verified, and AddStaffMember depends on both
            // NewBranch and this flag. A failed lookup leaves any earlier NewBranch and flag as
            // they were.
            if (Branch != null)
            {
                NewBranch = Branch;
                HasPINBeenVerified = true;
            }

            // The result comes from the base implementation, called only after the verification
            // state above has been set.
            return await base.VerifyPin(pinCode);
        }


        protected override async Task<bool> GetCollectionDataFromServer()
        {
            // Branches and person data are loaded first, so ModelsCollection is rebuilt before the
            // base loader runs.
            await GetPersonAndBranchDataFromServer<T>();
            return await base.GetCollectionDataFromServer();
        }

        /// <summary>
        /// Much better code when this is used, however still needs all enrolment to be refreshed
        /// when this operation is done!
        /// </summary>
        /// <returns></returns>
        protected virtual async Task GetPersonAndBranchDataFromServer<T>()
        {
            var jwt = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            var PersonBranchList = await StaticReferences.HttpCommsObject
                .GetEntity<Tuple<List<Branch>, T>>(BranchInfoEndpoint, jwt);
            if (PersonBranchList.Object != null)
            {
                // Item2 is the person record of type T; if it is not a DataBaseModel, the as-cast
                // stores null.
                StaffMember = PersonBranchList.Object.Item2 as DataBaseModel;
                // Each branch becomes an item showing the school name above the branch name, with
                // a logo path built from the server URL, image folder id and school name. For
                // example, school "Oak" with branch "North" shows "Oak\n ( North )".
                var newModelList = PersonBranchList.Object.Item1.Select((Branch branch) => 
                new ListInfoAppViewModel
                {

                    Description = branch.School.Name + "\n ( " + branch.Name + " )",
                    ImagePath = StaticReferences.RemoteServerUrl + "/Images/"
                    + AppConfig.ImageFolderGUID + "/"
                    + branch.School.Name + "_Logo.png",
                    Model = branch,
                    ItemViewCustomization = ModelsSharedProject.DataModels.Custom.Enums.ItemViewCustomizations.ImageFirst,
                    AnimateOnTap = !RegisterOnSuccessfullPin
                }).ToList();

                AppHelper.RefreshCollection(ModelsCollection, newModelList, true, 0);
            }
        }

        public override async Task<bool> PinPrompt()
        {
            //This false indicates that could not get PIN
            if (await base.PinPrompt())
            {
                // Registration happens only when the view model is set to register straight after
                // a valid PIN; otherwise a successful prompt just returns true.
                if (RegisterOnSuccessfullPin)
                {
                    //When a Supervisor connects, he/she acts as a teacher as well in the system
                    if (PersonRole != "Teacher")
                    {
                        // The Teacher role skips the add call. For other roles, AddStaffMember
                        // posts only if the PIN was verified.
                        await AddStaffMember();
                    }
                    await RefreshCollection();
                }
                return true;
            }
            return false;
        }

        public virtual async Task AddStaffMember()
        {
            if (HasPINBeenVerified)
            {
                // Posts a one-element list holding the verified branch's id, together with the
                // user's JWT.
                await StaticReferences.HttpCommsObject.PostEntity(
                           new List<int> { NewBranch.Id }
                     , AddStaffMemberEndpoint
                     , StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            }
        }
    }
}
