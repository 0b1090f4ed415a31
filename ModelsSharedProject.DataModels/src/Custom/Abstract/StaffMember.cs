/*
 * Staff member entity whose user, name, contact, temporary id and auth code setters raise
 * PropertyChanged, linked to an optional user, branches and leave applications.
 * SyncUserStaffMemberPersonalDetails makes names and contact number equal on both the staff member
 * and the user's personal detail, and branch views skip dormant branches.
 */
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.BranchMonitoring;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelsSharedProject.DataModels.Custom.Abstract
{
    public class StaffMember: DataBaseModel
    {
        public int? UserId { get; set; }
        private User user;
        public User User
        {
            get => user;
            set
            {
                user = value; OnPropertyChanged(nameof(User));
            }
        }
        private string firstname;
        public string FirstName
        {
            get => firstname;
            set
            {
                firstname = value;
                    OnPropertyChanged();
            }
        }
        private string lastname;
        public string LastName
        {
            get => lastname;
            set
            {
                lastname = value;
                    OnPropertyChanged();
            }
        }
        /// <summary>
        /// A null part concatenates as empty, so a missing last name gives "First " with a trailing
        /// space.
        /// </summary>
        public string FullName
        {
            get => FirstName + " " + LastName;
        }
        private string contactNumber;
        public string ContactNumber {
            get => contactNumber;
            set
            {
                contactNumber = value;
                    OnPropertyChanged(nameof(ContactNumber));
            }
        }
        private string tempUserId;
        public string TempUserId
        {
            get => tempUserId;
            set
            {
                tempUserId = value;
                OnPropertyChanged(nameof(TempUserId));
            }
        }

        private string authCode;
        /// <summary>
        /// Used by validation only, and matches the length 12 that NewStaffAuthCode requests.
        /// </summary>
        [MinLength(12)]
        public string AuthCode
        {
            get => authCode;
            set
            {
                authCode = value;
                OnPropertyChanged(nameof(AuthCode));
            }
        }

        public virtual ICollection<StaffLeaveApplication>? StaffLeaveApplications { get; set; }
        public virtual ICollection<Branch>? Branches { get; set; }
        /// <summary>
        /// Computed in memory from the loaded Branches, skipping dormant ones; null when Branches
        /// is null, and never stored.
        /// </summary>
        [NotMapped]
        public IQueryable<Branch>? ActiveBranches => Branches?.Where(b => !b.IsDormant).AsQueryable();

        /// <summary>
        /// The base returns null; the method is virtual so derived staff types can report their
        /// role.
        /// </summary>
        public virtual string GetStaffRole()
        {
            return default;
        }


        /// <summary>
        /// One school name per active branch, with duplicates kept; ActiveBranches and each
        /// branch's School must be loaded, or the call throws.
        /// </summary>
        public virtual List<string> GetTagsList()
        {
            return ActiveBranches.Select(b => b.School.Name)
                .ToList();
        }


        /// <summary>
        /// Returns the preferred value twice, or the other value when the preferred one is null,
        /// e.g. ("X", "Y", false) gives ("Y","Y") and (null, "Y", true) gives ("Y","Y").
        /// </summary>
        private static Tuple<T, T> SyncProperty<T>(T prop1, T prop2, bool prioritizeProp1)
        {
            if (prioritizeProp1)
            {
                if (prop1 != null)
                {
                    return Tuple.Create(prop1, prop1);
                }
                else
                {
                    return Tuple.Create(prop2, prop2);
                }
            }
            else
            {
                if (prop2 != null)
                {
                    return Tuple.Create(prop2, prop2);
                }
                else
                {
                    return Tuple.Create(prop1, prop1);
                }
            }
        }
        /// <summary>
        /// Uses _user when given, else staffmember.User, and does nothing without a user or
        /// PersonalDetail; by default the personal detail's non-null values win.
        /// </summary>
        public static void SyncUserStaffMemberPersonalDetails(StaffMember staffmember, User _user = null, bool prioritizePersonalDetails = true)
        {
            User user = null;

            if (_user != null)
            {
                user = _user;
            }
            else
            {
                user = staffmember.User;
            }

            if (user is null || user.PersonalDetail is null)
                return;

            var firstname = SyncProperty(user.PersonalDetail.FirstName, staffmember.FirstName, prioritizePersonalDetails);
            user.PersonalDetail.FirstName = firstname.Item1;
            staffmember.FirstName = firstname.Item2;

            var lastname = SyncProperty(user.PersonalDetail.LastName, staffmember.LastName, prioritizePersonalDetails);
            user.PersonalDetail.LastName = lastname.Item1;
            staffmember.LastName = lastname.Item2;

            // Spaces are removed before choosing, so both sides receive the stripped number, e.g.
            // "012 345" is saved as "012345" on both.
            var contact = SyncProperty(user.PersonalDetail.ContactNumber?.Replace(" ", ""), staffmember.ContactNumber?.Replace(" ", ""), prioritizePersonalDetails);
            user.PersonalDetail.ContactNumber = contact.Item1;
            staffmember.ContactNumber = contact.Item2;
        }

        /// <summary>
        /// Requests length 12 from the shared generator, the same as AuthCode's MinLength.
        /// </summary>
        public static string NewStaffAuthCode()
        {
            return AuthorizedAppRoles.GenerateOTP(12);
        }
    }
}
