/*
 * Loads the recent attendance list for a grade from the server and shows it newest first in the
 * host's model collection. GetCollectionDataFromServer builds its request from the overridable
 * ExistingAttendancesEndPoint, so the staff subclass reuses the same fetch and ordering but asks
 * for a branch's records instead.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalvoTec.Custom.ViewModels.Attendance
{
    public class AttendanceRegistrationViewModel : ModelViewHostViewModel
    {
        public GradeDTO GradeDTO { get; set; }
        /// <summary>
        /// Reads GradeDTO.ModelId, so GradeDTO must be set before the first fetch; the history
        /// window and the current role fill the other path segments.
        /// </summary>
        protected virtual string ExistingAttendancesEndPoint => $"Attendances/GetExistingAttendances/{_historyRequired}/{GradeDTO.ModelId}/{AccountTemplates.StaticReferences.CurrentRole}";
        protected override async Task<bool> GetCollectionDataFromServer()
        {
            var iResult = await StaticReferences.HttpCommsObject.GetEntity<List<AttendanceItemDTO>>(ExistingAttendancesEndPoint,StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            
            if (iResult.Object != null)
            {
                // Sorting ascending by DateTime and then reversing gives newest first; entries
                // with equal times also come out in reverse of their server order.
                var iList = iResult.Object.OrderBy(x => x.DateTime).Reverse().Select(la =>
                {
                    var iDto = new AttendanceItemViewModel(la);
                    return new ListInfoAppViewModel() { Model = iDto, ModelId = iDto.ModelId, IsAnimatableModel = true };
                }).ToList();
                
                await AppHelper.RefreshCollection(ModelsCollection, iList, true);
                
                // The base call runs only after the collection has been refreshed, and a null
                // result returns false without reaching it.
                return await base.GetCollectionDataFromServer();
            }
            return false;
        }


        /// <summary>
        /// Copied from AppConfig when the instance is built, so a later change to the setting
        /// reaches only view models created afterwards.
        /// </summary>
        protected int _historyRequired = AppConfig.FetchHistoryInDays;
    }

    /// <summary>
    /// Lists a branch's staff attendances. The branch stands in for the grade: GradeDTO carries
    /// the branch name and id, as the teacher home page sets it.
    /// </summary>
    public class StaffAttendanceRegistrationViewModel : AttendanceRegistrationViewModel
    {
        public int BranchId { get; set; }

        public StaffAttendanceRegistrationViewModel(int branchId)
        {
            BranchId = branchId;
        }

        /// <summary>
        /// Uses BranchId in place of GradeDTO.ModelId, so this endpoint doesn't need GradeDTO to be
        /// set.
        /// </summary>
        protected override string ExistingAttendancesEndPoint => $"Attendances/GetExistingStaffAttendances/{_historyRequired}/{BranchId}/{StaticReferences.CurrentRole}";
    }
}
