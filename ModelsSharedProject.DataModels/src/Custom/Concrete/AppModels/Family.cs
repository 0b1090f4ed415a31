/*
 * Groups users into a family identified by FamilyGuid. NewFamilyID makes a fresh identifier by
 * calling AuthorizedAppRoles.GenerateOTP with 12.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    public class Family : DataBaseModel
    {
        public string FamilyGuid { get; set; }
        public virtual ICollection<User> Users { get; set; }
        public static string NewFamilyID()
        {
            return AuthorizedAppRoles.GenerateOTP(12);
        }
    }
}
