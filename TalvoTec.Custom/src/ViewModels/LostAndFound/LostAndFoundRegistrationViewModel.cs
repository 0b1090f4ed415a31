/*
 * Loads the lost-and-found items of one item type from the server, splits them by status and
 * refreshes the host's collection with one row per item. GetCollectionDataFromServer builds the
 * request, then GetSortedList turns each status group into rows with the newest first. Student
 * roles see pending approval, approved, claimed, then invalid; other roles see claimed, approved,
 * pending approval, then invalid. After the collection is refreshed, the base implementation runs
 * and its result is returned. A response with a null object returns false and leaves the
 * collection as it was.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Helpers;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound;

namespace TalvoTec.Custom.ViewModels.LostAndFound
{
    public class LostAndFoundRegistrationViewModel: ModelViewHostViewModel
    {
        /// <summary>
        /// Copied once when the instance is built, so a later change to FetchHistoryInDays only
        /// reaches view models created after it.
        /// </summary>
        private int _historyRequired= ModelsSharedProject.AppConfig.FetchHistoryInDays;
        public LostAndFoundItemType LostAndFoundItemType { get; set; }
        public StaffInfoForBranchDTO BranchInfo { get; set; }
        public LostAndFoundRegistrationViewModel(LostAndFoundItemType lostAndFoundItemType, StaffInfoForBranchDTO _branchInfo)
        {
            LostAndFoundItemType = lostAndFoundItemType;
            BranchInfo = _branchInfo;
        }
        /// <summary>
        /// OrderBy on DateTime followed by Reverse gives descending order, and items with equal
        /// times come out in reverse of their input order. Example: times 09:00, 11:00 and 10:00
        /// become 11:00, 10:00 and 09:00. Empty input returns an empty list at once. Each row's
        /// image path is the remote server URL, a slash and the item's ImageURL.
        /// </summary>
        private List<ListInfoAppViewModel> GetSortedList(IEnumerable<LostAndFoundItemDTO> list)
        {
            if (list.Count() == 0)
            {
                return new List<ListInfoAppViewModel>();
            }
            return list.OrderBy(x => x.DateTime).Reverse()//we need descending order to show the latest at the top (previous : OrderByDescending on Id unreliable)
                            .Select(la => new ListInfoAppViewModel
                            {
                                IsDefaultOrCustomView = true,
                                ImagePath = StaticReferences.RemoteServerUrl + "/" + la.ImageURL,
                                Description = la.Name,   
                                StatusDescription= la.Status.ToString(),
                                StatusTextColor=LostAndFoundAppHelper.GetStatusColor(la.Status),
                                IsStatusVisible=true,
                                Model = la,
                                ModelId = la.ModelId,
                                UnseenModel = la.UnseenModel,
                                ItemViewCustomization= ItemViewCustomizations.ColoredText
                            }).ToList();
        }
        protected override async Task<bool> GetCollectionDataFromServer()
        {       
            int Index= LostAndFoundHelper.GetIndexFromItemType(LostAndFoundItemType);
            // The path carries the current role, the history window in days and the index for this
            // item type, in that order.
            var response = await StaticReferences.HttpCommsObject.GetEntity<List<LostAndFoundItemDTO>>($"LostAndFounds/GetExistingLostAndFounds/{StaticReferences.CurrentRole}/{_historyRequired}/{Index}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            if (response.Object != null)
            {
                List<ListInfoAppViewModel> newItems = new List<ListInfoAppViewModel>();
                
                // Each status is filtered on its own, so an item whose status is none of these
                // four gets no row.
                var claimedList=GetSortedList(response.Object.Where(o => o.Status == LostAndFoundStatus.Claimed));
                var invalidList = GetSortedList(response.Object.Where(o => o.Status == LostAndFoundStatus.Invalid));
                var approvedList = GetSortedList(response.Object.Where(o => o.Status == LostAndFoundStatus.Approved));                                
                var pendingApprovalList = GetSortedList(response.Object.Where(o => o.Status == LostAndFoundStatus.PendingApproval));

                if (StaticReferences.IsCurrentRoleAStudentRole)
                {                    
                    newItems.AddRange(pendingApprovalList);
                    newItems.AddRange(approvedList);
                    newItems.AddRange(claimedList);
                    newItems.AddRange(invalidList);
                }
                else
                {
                    newItems.AddRange(claimedList);
                    newItems.AddRange(approvedList);
                    newItems.AddRange(pendingApprovalList);
                    newItems.AddRange(invalidList);
                }


                List<ListInfoAppViewModel> SortedList = newItems.ToList();

                ModelsSharedProject.DataModels.Custom.Helpers.AppHelper.RefreshCollection(ModelsCollection, SortedList);

                return await base.GetCollectionDataFromServer();
            }

            return false;
        }
    }
}
