/*
 * Entity for an app user that ties the string ApplicationUserId to optional personal details, an
 * address and a family. Each link is a nullable id with a matching navigation property.
 */
using System;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    /// <summary>
    /// A person using the app: their details, address, family and login ids.
    /// </summary>
    public class User : DataBaseModel
    {
        public string ApplicationUserId { get; set; }
        public DateTime? LastNotificationDateTime { get; set; }
        /// <summary>
        /// Nullable, so a user need not have an external login provider recorded.
        /// </summary>
        public ExternalLoginProviders? ExternalLoginProvider { get; set; }

        /// <summary>
        /// Each of these ids may be null, so a user can exist without personal details, an address
        /// or a family.
        /// </summary>
        public int? PersonalDetailId { get; set; }
        public virtual PersonalDetail PersonalDetail { get; set; }

        public int? AddressId { get; set; }
        public virtual Address Address { get; set; }

        public int? FamilyId { get; set; }
        public virtual Family Family { get; set; }
    }
}
