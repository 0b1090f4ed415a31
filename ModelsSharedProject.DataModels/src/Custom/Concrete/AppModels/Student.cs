using System.ComponentModel.DataAnnotations;
using Object = ModelsSharedProject.DataModels.Custom.Abstract.DataBaseModel;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Represents a student, encapsulating properties and relationships for managing student information.
	/// </summary>
	public class Student : Object
	{
		/// <summary>
		/// New students, with Id 0, need a grade id plus at least one parent or a driver. Saved
		/// students need only a loaded Grade.
		/// </summary>
		public override bool IsModelValid()
		{
			// PersonalDetail and, for new students, Parents must be loaded, or these calls throw.
			bool isPersonalDetailModelValid = PersonalDetail.IsModelValid();

			if (Id == 0)
			{
				return isPersonalDetailModelValid && GradeId != null && (Parents.Count > 0 || DriverId != null);
			}
			else
			{
				return isPersonalDetailModelValid && Grade != null;
			}
		}

		private string _AppRoleNumber;

		/// <summary>
		/// Gets or sets the unique number of the student for their app.
		/// </summary>
		public string AppRoleNumber
		{
			get { return _AppRoleNumber; }
			set
			{
				_AppRoleNumber = value;
				OnPropertyChanged(nameof(AppRoleNumber));
			}
		}

		private string _FatherName;

		/// <summary>
		/// Gets or sets the name of the student's father.
		/// </summary>
		public string FatherName
		{
			get { return _FatherName; }
			set
			{
				_FatherName = value;
				OnPropertyChanged(nameof(FatherName));
			}
		}

		private string _FatherPhoneNumber;

		/// <summary>
		/// Gets or sets the phone number of the student's father.
		/// </summary>
		public string FatherPhoneNumber
		{
			get { return _FatherPhoneNumber; }
			set
			{
				_FatherPhoneNumber = value;
				OnPropertyChanged(nameof(FatherPhoneNumber));
			}
		}

		/// <summary>
		/// Gets or sets the unique identifier for the student's personal details.
		/// </summary>
		[Required]
		public int PersonalDetailId { get; set; }

		private PersonalDetail personalDetail;

		/// <summary>
		/// Gets or sets the personal details associated with the student.
		/// </summary>
		public virtual PersonalDetail PersonalDetail
		{
			get => personalDetail;
			set
			{
				personalDetail = value;
				OnPropertyChanged(nameof(PersonalDetail));
			}
		}

		public virtual SchoolFee.StudentFeeStatus StudentFeeStatus { get; set; }

		/// <summary>
		/// Gets or sets the unique driver identifier for the student.
		/// </summary>
		public int? DriverId { get; set; }

		private Driver driver;

		/// <summary>
		/// Gets or sets the driver associated with the student's transportation.
		/// </summary>
		public virtual Driver Driver
		{
			get => driver;
			set
			{
				driver = value;
				OnPropertyChanged(nameof(Driver));
			}
		}

		/// <summary>
		/// Gets or sets the unique identifier for the student's grade.
		/// </summary>
		public int? GradeId { get; set; }

		private Grade grade;

		/// <summary>
		/// Gets or sets the grade associated with the student, if currently enrolled.
		/// </summary>
		public virtual Grade Grade
		{
			get => grade;
			set
			{
				grade = value;
				OnPropertyChanged(nameof(Grade));
			}
		}

		/// <summary>
		/// Gets or sets a collection of parents linked to the student.
		/// </summary>
		public virtual ICollection<Parent> Parents { get; set; }

		/// <summary>
		/// Gets or sets the collection of lost and found claims associated with this student.
		/// </summary>
		public virtual ICollection<LostAndFoundClaim> LostAndFoundClaims { get; set; }

		/// <summary>
		/// Gets or sets the collection of leave applications associated with this student.
		/// </summary>
		public virtual ICollection<LeaveApplication> LeaveApplications { get; set; }

		/// <summary>
		/// Gets or sets the collection of LostAndFound items created by this student.
		/// </summary>
		public virtual ICollection<LostAndFound> LostAndFounds { get; set; }

		/// <summary>
		/// Gets or sets the collection of student attendance information associated with this student.
		/// </summary>
		public virtual ICollection<StudentAttendanceInfo> StudentAttendanceInfos { get; set; }

		/// <summary>
		/// Gets or sets the collection of fee vouchers associated with this student.
		/// </summary>
		public virtual ICollection<SchoolFee.FeeVoucher> FeeVouchers { get; set; }

		/// <summary>
		/// Gets or sets the collection of behaviour incidents associated with this student.
		/// </summary>
		public virtual ICollection<BehaviourTracking.BehaviourIncident> BehaviourIncidents { get; set; }

		/// <summary>
		/// Gets or sets the collection of safeguarding notes associated with this student.
		/// </summary>
		public virtual ICollection<Safeguarding.SafeguardingNote> SafeguardingNotes { get; set; }

		/// <summary>
		/// Generates a new app role number for a student.
		/// </summary>
		/// <returns>A string representing the new app role number.</returns>
		public static string NewAppRoleNumber()
		{
			// Uses long because the bounds pass int range. The minimum is 1,000,000,000 and the
			// maximum is 9,000,000,000, which gives 10-digit numbers.
			long tenPowNine = (long)Math.Pow(10, 9);
			return AuthorizedAppRoles.GenerateCodeBetweenRange(rangeMin: tenPowNine,

				rangeMax: 9L * tenPowNine);
		}
	}
}
