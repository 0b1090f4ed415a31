/*
 * Stores one user account as a local SQLite row. Text values such as the user name, password and
 * token have two forms. The public plain properties carry [Ignore], so the ORM skips them, and
 * their getters and setters pass through Decode and Encode to a C-prefixed property mapped to a
 * MetaN column. App code uses the plain properties, while the database loads and saves only the
 * encoded ones. Both forms raise OnPropertyChanged.
 */
using SQLite;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;

namespace TalvoTec.Custom.AccountTemplates.Models
{
    public class UserAccountInfo : LocalDBObject
    {
        /// <summary>
        /// Columns use generic MetaN names; the name in each attribute ties a property to stored
        /// data, so changing it leaves existing values unread.
        /// </summary>
        [Column("Meta1")]
        public bool IsRegistered { get; set; }

        [Column("Meta2")]
        public bool IsVirtual { get; set; }

        #region MetaProperties

        /// <summary>
        /// These backing fields hold the encoded form, exactly as it is saved in the database.
        /// </summary>
        private string? _CUserName;

        private string? _CPassword;

        private string? _CJWTToken;

        private string? _CUserTablePK;

        private string? _CProfessionalTablePK;

        private string? _CMobileNumber;

        private string? _CEmailAddress;



        #endregion

        #region mapped properties to meta

        [Ignore]
        public string? UserName
        {
            // Null stays null and is never decoded; any other value is decoded again on every
            // read.
            get => CUserName is not null ? Decode(CUserName): null;
            set
            {
                // Encoding happens before the notification. The CUserName setter raises its own
                // event first, so one assignment notifies CUserName and then UserName.
                CUserName = value is null ? null : Encode(value);
                OnPropertyChanged(nameof(UserName));
            }
        }

        [Ignore]
        public string? EmailAddress
        {
            get => CEmailAddress is not null ? Decode(CEmailAddress) : null;
            set
            {
                CEmailAddress = value is null ? null : Encode(value);
                OnPropertyChanged(nameof(EmailAddress));
            }
        }

        [Ignore]
        public string? MobileNumber
        {
            get => CMobileNumber is not null ? Decode(CMobileNumber) : null;
            set
            {
                CMobileNumber = value is null ? null : Encode(value);
                OnPropertyChanged(nameof(MobileNumber));
            }
        }


        [Ignore]
        public string? Password
        {
            get => CPassword is not null ? Decode(CPassword) : null;
            set
            {
                CPassword = value is null ? null : Encode(value);
                OnPropertyChanged(nameof(Password));
            }
        }


        [Ignore]
        public string? JWTToken
        {
            get => CJWTToken is not null ? Decode(CJWTToken) : null;
            set
            {
                CJWTToken = value is null ? null : Encode(value);
                OnPropertyChanged(nameof(JWTToken));
            }
        }

        [Ignore]
        public string? ApplicationUserId
        {
            // CApplicationUserId is an auto-property, so an assignment here raises only the
            // ApplicationUserId notification.
            get => CApplicationUserId is not null ? Decode(CApplicationUserId) : null;
            set 
            {
                CApplicationUserId = value is null ? null : Encode(value);
                OnPropertyChanged(nameof(ApplicationUserId));
            }
        }

        [Ignore]
        public string? UserTablePK
        {
            get => CUserTablePK is not null ? Decode(CUserTablePK) : null;
            set
            {
                CUserTablePK = value is null ? null : Encode(value);
                OnPropertyChanged(nameof(UserTablePK));
            }
        }

        [Ignore]
        public string? ProfessionalTablePK
        {
            get => CProfessionalTablePK is not null ? Decode(CProfessionalTablePK) : null;
            set
            {
                CProfessionalTablePK = value is null ? null : Encode(value);
                OnPropertyChanged(nameof(ProfessionalTablePK));
            }
        }

        #endregion

        #region propertyMappings


        /// <summary>
        /// These are the stored forms, and the ORM fills them directly when it loads a row. Any
        /// value written here must already be encoded, because the plain getter decodes whatever it
        /// finds.
        /// </summary>
        [Column("Meta3")]
        public string? CUserName
        {
            get => _CUserName; set
            {
                _CUserName = value;
                OnPropertyChanged(nameof(CUserName));
            }
        }


        [Column("Meta4")]
        public string? CPassword
        {
            get => _CPassword; set
            {
                _CPassword = value;
                OnPropertyChanged(nameof(CPassword));
            }
        }

        [Column("Meta5")]
        public string? CJWTToken
        {
            get => _CJWTToken; set
            {
                _CJWTToken = value;
                OnPropertyChanged(nameof(CJWTToken));
            }
        }


        [Column("Meta6")]
        public string? CApplicationUserId { get; set; }

        [Column("Meta7")]
        public string? CUserTablePK
        {
            get => _CUserTablePK; set
            {
                _CUserTablePK = value;
                OnPropertyChanged(nameof(CUserTablePK));
            }
        }

        [Column("Meta8")]
        public string? CProfessionalTablePK
        {
            get => _CProfessionalTablePK; set
            {
                _CProfessionalTablePK = value;
                OnPropertyChanged(nameof(CProfessionalTablePK));
            }
        }

        /// <summary>
        /// Flags are stored as they are, with no encoding.
        /// </summary>
        [Column("Meta10")]
        public bool HasPhoneNoBeenVerified { get; set; }
        [Column("Meta11")]
        public bool HasEmailBeenVerified { get; set; }

        [Column("Meta12")]
        public bool DoRolesExist { get; set; }

        [Column("Meta13")]
        public string? CMobileNumber
        {
            get => _CMobileNumber; 
            set
            {
                _CMobileNumber = value;
                OnPropertyChanged(nameof(CMobileNumber));
            }
        }

        [Column("Meta14")]
        public string? CEmailAddress
        {
            get => _CEmailAddress;
            set
            {
                _CEmailAddress = value;
                OnPropertyChanged(nameof(CEmailAddress));
            }
        }

        [Column("Meta15")]
        public bool IsUsingExternalLogin { get; set; }

        [Column("Meta16")]
        public bool IsNonBranchUser { get; set; }

        [Column("Meta17")]
        public string? ExternalLoginProviderName { get; set; } = null;

        /// <summary>
        /// New accounts start with true; a loaded row replaces it with its stored value.
        /// </summary>
        [Column("Meta9")]
        public bool StayLoggedIn { get; set; } = true;

        #endregion
    }
}
