/*
 * Compares two role-code lists by Code text only, and both lists must be non-null. With original
 * {X, Y} and final {Y, Z}, RemovedCodes gives X and AddedCodes gives Z.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
    public class UserRoleCodesViewModel : BaseInfoViewModel
    {
        public List<UserRoleCode> OriginalRoles { get; set; }
        public List<UserRoleCode> FinalRoles { get; set; }

        public List<UserRoleCode> RemovedCodes()
        {
           return OriginalRoles.Where(r => !FinalRoles.Select(rr => rr.Code).Contains(r.Code)).ToList();
        }

        public List<UserRoleCode> AddedCodes()
        {
            return FinalRoles.Where(r => !OriginalRoles.Select(rr => rr.Code).Contains(r.Code)).ToList();
        }
    }
}
