using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Object = ModelsSharedProject.DataModels.Custom.Abstract.StaticDataBaseModel;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Represents a branch of a school with various operational details.
	/// </summary>
	public class Branch : Object
	{
		/// <summary>
		/// Determines whether the model is valid.
		/// </summary>
		/// <returns>True if the administrator PIN code is set and at least 6 characters long.</returns>
		public override bool IsModelValid()
		{
			bool isValid = AdministratorPinCode != null
				&& AdministratorPinCode.Length >= 6;

			return isValid;
		}

		private double? latitude;

		/// <summary>
		/// Gets or sets the latitude of the branch.
		/// </summary>
		public virtual double? Latitude
		{
			get => latitude;
			set
			{
				latitude = value;
				OnPropertyChanged(nameof(Latitude));
			}
		}
		private double? longitude;

		/// <summary>
		/// Gets or sets the longitude of the branch.
		/// </summary>
		public virtual double? Longitude
		{
			get => longitude;
			set
			{
				longitude = value;
				OnPropertyChanged(nameof(Longitude));
			}
		}

		/// <summary>
		/// Stored without a null state, so an unset radius reads as 0.
		/// </summary>
		private double _PickupRadius;

		/// <summary>
		/// Gets or sets the pickup radius for the branch.
		/// </summary>
		public double PickupRadius
		{
			get { return _PickupRadius; }
			set
			{
				_PickupRadius = value;
				OnPropertyChanged(nameof(PickupRadius));
			}
		}


		private string name;

		/// <summary>
		/// Gets or sets the name of the branch.
		/// </summary>
		public string Name
		{
			get => name;
			set
			{
				name = value;
				OnPropertyChanged(nameof(Name));
			}
		}

		private string administratorPinCode;

		/// <summary>
		/// Gets or sets the administrator PIN code for the branch.
		/// </summary>
		[MinLength(12)]
		[RegularExpression("^(?=.*[a-zA-Z])(?=.*[0-9])[A-Za-z0-9]+$")]
		public string AdministratorPinCode
		{
			get => administratorPinCode;
			set
			{
				administratorPinCode = value;
				OnPropertyChanged(nameof(AdministratorPinCode));
			}
		}

		private string coordinatorPinCode;

		/// <summary>
		/// Gets or sets the coordinator PIN code for the branch.
		/// </summary>
		[MinLength(12)]
		[RegularExpression("^(?=.*[a-zA-Z])(?=.*[0-9])[A-Za-z0-9]+$")]
		public string CoordinatorPinCode
		{
			get => coordinatorPinCode;
			set
			{
				coordinatorPinCode = value;
				OnPropertyChanged(nameof(CoordinatorPinCode));
			}
		}

		private string teacherPinCode;

		/// <summary>
		/// Gets or sets the teacher PIN code for the branch.
		/// </summary>
		[MinLength(12)]
		[RegularExpression("^(?=.*[a-zA-Z])(?=.*[0-9])[A-Za-z0-9]+$")]
		public string TeacherPinCode
		{
			get => teacherPinCode;
			set
			{
				teacherPinCode = value;
				OnPropertyChanged(nameof(TeacherPinCode));
			}
		}

		private string parentPinCode;

		/// <summary>
		/// Gets or sets the parent PIN code for the branch.
		/// </summary>
		[MinLength(12)]
		[RegularExpression("^(?=.*[a-zA-Z])(?=.*[0-9])[A-Za-z0-9]+$")]
		public string ParentPinCode
		{
			get => parentPinCode;
			set
			{
				parentPinCode = value;
				OnPropertyChanged(nameof(ParentPinCode));
			}
		}

		public int? SchoolCoordinatorId { get; set; }
		private SchoolCoordinator schoolCoordinator;

		/// <summary>
		/// Gets or sets the school coordinator for the branch.
		/// </summary>
		public virtual SchoolCoordinator SchoolCoordinator
		{
			get => schoolCoordinator;
			set
			{
				schoolCoordinator = value;
				OnPropertyChanged(nameof(SchoolCoordinator));
			}
		}

		/// <summary>
		/// Gets or sets the school ID associated with the branch.
		/// </summary>
		[Required]
		public int SchoolId { get; set; }
		private School school;

		/// <summary>
		/// Gets or sets the school associated with the branch.
		/// </summary>
		public virtual School School
		{
			get => school;
			set
			{
				school = value;
				OnPropertyChanged(nameof(School));
			}
		}

		/// <summary>
		/// Gets or sets the address ID associated with the branch.
		/// </summary>
		[Required]
		public int AddressId { get; set; }
		private Address address;

		/// <summary>
		/// Gets or sets the address associated with the branch.
		/// </summary>
		public virtual Address Address
		{
			get => address;
			set
			{
				address = value;
				OnPropertyChanged(nameof(Address));
			}
		}

		/// <summary>
		/// Gets or sets a collection of UnusedAppModules associated with the branch.
		/// </summary>
		public virtual ICollection<AppModule> UnusedAppModules { get; set; }

		/// <summary>
		/// Gets or sets a collection of AppPolicies associated with the branch.
		/// </summary>
		public virtual ICollection<AppPolicy> AppPolicies { get; set; }

		/// <summary>
		/// Gets or sets a collection of TermTypeForBranches associated with the branch.
		/// </summary>
		public virtual ICollection<TermTypeForBranch> TermTypeForBranches { get; set; }

		/// <summary>
		/// Gets or sets a collection of Grades associated with the branch.
		/// </summary>
		public virtual ICollection<Grade> Grades { get; set; }

		/// <summary>
		/// Gets or sets a collection of Teachers associated with the branch.
		/// </summary>
		public virtual ICollection<Teacher> Teachers { get; set; }

		/// <summary>
		/// Gets or sets a collection of ResultCategories associated with the branch.
		/// </summary>
		public virtual ICollection<ClassResults.ResultCategory> ResultCategories { get; set; }

		/// <summary>
		/// Gets or sets a collection of LostAndFound items associated with the branch.
		/// </summary>
		public virtual ICollection<LostAndFound> LostAndFounds { get; set; }
		public virtual ICollection<SchoolAdmin> SchoolAdmins { get; set; }
		public virtual ICollection<Accountant> Accountants { get; set; }
		public virtual ICollection<Auditor> Auditors { get; set; }
	}
}
