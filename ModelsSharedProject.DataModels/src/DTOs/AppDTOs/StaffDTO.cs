/*
 * Defines staff data transfer objects. StaffDTO is a staff record whose setters raise change
 * notifications for their own property and for the computed values derived from it. StaffDTO also
 * gets an auth code the first time IsSelected is assigned. The other classes are plain carriers:
 * grade rows, staff grouped by branch, and post payloads split into removed, added and updated
 * lists.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.ViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
	public class StaffDTO : BaseInfoViewModel
	{
		private string role;
		private string firstname;
		private string lastname;
		private string contactNumber;
		private string authCode;

		public string TempUserId { get; set; }

        public int? UserId { get; set; }

		public int? ModelId { get; set; }

		/// <summary>
		/// Joins the names with a space when either is non-empty, so FirstName "Ann" with a null
		/// LastName gives "Ann " with a trailing space. Only when both are null or empty does it
		/// return "&lt;Unknown&gt;".
		/// </summary>
		public string FullName
		{
			get
			{
				if (!string.IsNullOrEmpty(FirstName) || !string.IsNullOrEmpty(LastName))
				{
					return FirstName + " " + LastName;
				}

				return "<Unknown>";
			}
		}

		public string Role
		{
			get { return role; }
			set
			{
				role = value;
				OnPropertyChanged(nameof(Role));
				// DisplayRoleName is derived from Role, so it must be notified too.
				OnPropertyChanged(nameof(DisplayRoleName));
			}
		}

		public string FirstName
		{
			get { return firstname; }
			set
			{
				firstname = value;
				OnPropertyChanged(nameof(FirstName));
				OnPropertyChanged(nameof(FullName));
			}
		}

		public string LastName
		{
			get { return lastname; }
			set
			{
				lastname = value;
				OnPropertyChanged(nameof(LastName));
				OnPropertyChanged(nameof(FullName));
			}
		}

		public string ContactNumber
		{
			get { return contactNumber; }
			set
			{
				contactNumber = value;
				OnPropertyChanged(nameof(ContactNumber));
			}
		}

		[JsonIgnore]
		public string DisplayRoleName
		{
			get
			{
				// A null Role yields an empty string. Otherwise Role is looked up in
				// AuthorizedAppRoles.AliasDictionary. The JsonIgnore attribute keeps this value
				// out of JSON output.
				if (Role != null)
				{
					return AuthorizedAppRoles.AliasDictionary[Role];
				}

				return "";
			}
		}

        /// <summary>
        /// Starts as true, and no auth code exists until IsSelected is first assigned.
        /// </summary>
        private bool? isSelected = true;

        public bool? IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // Any assignment, true or false, creates an AuthCode only when the field is still
                // null, so an existing code is kept.
                if(authCode == null)
                {
                    AuthCode = StaffMember.NewStaffAuthCode();
                }

				OnPropertyChanged(nameof(IsSelected));
            }
        }

        public string AuthCode
		{
			get { return authCode; }
			set
			{
				authCode = value;
				OnPropertyChanged(nameof(AuthCode));
			}
		}

        public List<string> TagsList { get; set; }

        public StaffDTO() : base()
        {
            // Registers FullName, Role and AuthCode in the base class's TagProperties.
            TagProperties.Add(nameof(FullName));
            TagProperties.Add(nameof(Role));
            TagProperties.Add(nameof(AuthCode));
        }

		/// <summary>
		/// Copies through the setters so change notifications fire. Role, AuthCode, UserId and
		/// ModelId are left untouched, and TempUserId is copied only when src has no ModelId.
		/// </summary>
		public void CloneRelevantProperties(StaffDTO src)
		{
			FirstName = src.FirstName;
			LastName = src.LastName;
			ContactNumber = src.ContactNumber;

			if(!src.ModelId.HasValue)
			{
				TempUserId = src.TempUserId;
			}
		}

		public override bool IsModelValid()
		{
			// Short-circuiting guarantees the contact number is non-empty before
			// AppHelper.IsValidPhoneNumber checks it.
			return !string.IsNullOrEmpty(FirstName) 
				&& !string.IsNullOrEmpty(LastName)
				&& !string.IsNullOrEmpty(ContactNumber)
				&& AppHelper.IsValidPhoneNumber(ContactNumber);
		}
	}

	/// <summary>
	/// Carries one staff member's grade changes as separate removed, added and updated lists.
	/// </summary>
	public class StaffGradesDetailPostDTO
	{
		public int? StaffId { get; set; }
		public string StaffRole { get; set; }
		public List<StaffGradeDTO> RemovedGradeDTOsForThisMember { get; set; }
		public List<StaffGradeDTO> AddedGradeDTOsForThisMember { get; set; }
		public List<StaffGradeDTO> UpdatedGradeDTOsForThisMember { get; set; }
	}

	public class StaffGradeDTO : GradeDTO
	{
		private string gradeInitials;
		private string sectionName;

		public int? BranchId { get; set; }

		public string? GradeLevel { get; set; }

		public string? GradeInitials
		{
			get
			{
				return gradeInitials;
			}
			set
			{
				gradeInitials = value;
				OnPropertyChanged(nameof(GradeInitials));
			}
		}

		public string? SectionName
		{
			get
			{
				return sectionName;
			}
			set
			{
				sectionName = value;
				OnPropertyChanged(nameof(SectionName));
			}
		}
	}

	public class StaffInfoForBranchDTO
	{
        public int? BranchId { get; set; }
        public string BranchName { get; set; }
        public string SchoolName { get; set; }
        public List<StaffDTO> StaffList { get; set; }
    }

	public class MultiBranchStaffInfoDTO
    {
		public List<StaffInfoForBranchDTO> Branches{ get; set; }
    }

	/// <summary>
	/// Carries StaffDTO changes for one BranchId as separate removed, added and updated lists.
	/// </summary>
	public class StaffItemDetailPostDTO
	{
        public int BranchId { get; set; }

		public List<StaffDTO> RemovedStaffDTOsForThisMember { get; set; }
		public List<StaffDTO> AddedStaffDTOsForThisMember { get; set; }
		public List<StaffDTO> UpdatedStaffDTOsForThisMember { get; set; }
	}

    public class StaffPinCodeDTO
    {
        public string PinCode { get; set; }
    }

}
