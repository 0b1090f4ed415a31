using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Represents a grade in the application, encapsulating various properties and relationships.
	/// </summary>
	public class Grade : StaticDataBaseModel
	{
		/// <summary>
		/// The full name of the grade
		/// </summary>
		private string fullname;

		/// <summary>
		/// Gets or sets the full name of the grade, also notifying of changes to the property.
		/// </summary>
		public string Fullname
		{
			get => fullname;
			set
			{
				fullname = value;
				OnPropertyChanged(nameof(Fullname));
			}
		}

		/// <summary>
		/// The name of the section associated with the grade.
		/// </summary>
		private string sectonName;

		/// <summary>
		/// Gets or sets the section name, notifying of changes to the property.
		/// </summary>
		public string SectionName
		{
			get => sectonName;
			set
			{
				sectonName = value;
				OnPropertyChanged(nameof(SectionName));
			}
		}

		/// <summary>
		/// The general name of the grade.
		/// </summary>
		private string name;

		/// <summary>
		/// Gets or sets the general name of the grade, notifying of changes to the property.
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

		/// <summary>
		/// A string value for vertical arrangements on presentations
		/// </summary>
		[JsonIgnore]
		public string LevelAndSubjectGroup => Level + GetGradeType().ToString();

		/// <summary>
		/// A string value for vertical arrangements on presentations
		/// </summary>
		public string LevelAndSubjectGroupTitle
		{
			get
			{
				// Uses the enum's display name, so Level "9" gives "9 ( <display name> )". A null
				// Level gives a string that starts with " ( ".
				return Level + " ( " + Enums.AppEnums.GetDisplayNameFromEnumValue(GetGradeType()) + " )";
			}
		}

		/// <summary>
		/// The level of the grade.
		/// </summary>
		private string _Level;

		/// <summary>
		/// Gets or sets the level of the grade, notifying of changes to the property.
		/// </summary>
		public string Level
		{
			get => _Level;
			set
			{
				_Level = value;
				OnPropertyChanged(nameof(Level));
			}
		}

		/// <summary>
		/// The monthly fee associated with the grade.
		/// </summary>
		private double? _MonthlyFee;

		/// <summary>
		/// Gets or sets the monthly fee for the grade, if set.
		/// </summary>
		public double? MonthlyFee
		{
			get => _MonthlyFee;
			set
			{
				_MonthlyFee = value;
				OnPropertyChanged(nameof(MonthlyFee));
			}
		}

		/// <summary>
		/// The initials associated with the grade.
		/// </summary>
		private string initials;

		/// <summary>
		/// Gets or sets the initials for the grade, notifying of changes to the property.
		/// </summary>
		public string Initials
		{
			get => initials;
			set
			{
				initials = value;
				OnPropertyChanged(nameof(Initials));
			}
		}

		/// <summary>
		/// Gets or sets the ID of the branch associated with the grade.
		/// </summary>
		/// <remarks>
		/// This property is marked as required.
		/// </remarks>
		[Required]
		public int BranchId { get; set; }

		/// <summary>
		/// Represents the branch associated with the grade.
		/// </summary>
		private Branch branch;

		/// <summary>
		/// Gets or sets the branch associated with the grade, notifying of changes to the property.
		/// </summary>
		public virtual Branch Branch
		{
			get => branch;
			set
			{
				branch = value;
				OnPropertyChanged(nameof(Branch));
			}
		}

		/// <summary>
		/// Gets or sets the unique identifier for the section associated with this grade.
		/// </summary>
		/// <remarks>
		/// The <see cref="SectionId"/> must be specified and cannot be null due to the <see cref="RequiredAttribute"/>.
		/// </remarks>
		[Required]
		public int SectionId { get; set; }

		/// <summary>
		/// Gets or sets the Section associated with this grade, prototype of the Section with the id of SectionId.
		/// </summary>
		private Section section;

		/// <summary>
		/// Gets or sets the Section associated with this grade, notifying of changes to the property.
		/// </summary>
		public virtual Section Section
		{
			get => section;
			set
			{
				section = value;
				OnPropertyChanged(nameof(Section));
			}
		}

		/// <summary>
		/// The grade mapping for the grade.
		/// </summary>
		private string _GradeMapping;

		/// <summary>
		/// Gets the grade mapping associated with the grade.
		/// </summary>
		public string GradeMapping
		{
			get => _GradeMapping;
			// The setter is private so the mapping changes only through SetGradeMapping. This
			// keeps the stored string in the GradeMap serialized form.
			private set
			{
				_GradeMapping = value;
				OnPropertyChanged(nameof(GradeMapping));
			}
		}

		/// <summary>
		/// Gets or sets the teacher's grade information associated with this grade.
		/// </summary>
		public virtual ICollection<TeacherGradeInfo> TeacherGradeInfos { get; set; }

		/// <summary>
		/// Gets or sets the collection of Students associated with this grade.
		/// </summary>
		public virtual ICollection<Student> Students { get; set; }

		/// <summary>
		/// Gets or sets the collection of books associated with this grade.
		/// </summary>
		public virtual ICollection<Book> Books { get; set; }

		/// <summary>
		/// Gets or sets the collection of leave applications associated with this grade.
		/// </summary>
		public virtual ICollection<LeaveApplication> LeaveApplications { get; set; }

		/// <summary>
		/// Gets or sets the collection of class tests associated with this grade.
		/// </summary>
		public virtual ICollection<ClassTests.ClassTest> ClassTests { get; set; }

		/// <summary>
		/// Gets or sets the collection of student attendance information associated with this grade.
		/// </summary>
		public virtual ICollection<StudentAttendanceInfo> StudentAttendanceInfos { get; set; }

		/// <summary>
		/// Gets or sets the collection of assignments associated with this grade.
		/// </summary>
		public virtual ICollection<Assignment> Assignments { get; set; }

		/// <summary>
		/// Gets or sets the collection of fee vouchers associated with this grade.
		/// </summary>
		public virtual ICollection<SchoolFee.FeeVoucher> FeeVouchers { get; set; }

		/// <summary>
		/// Gets the grade maps parsed from the grade mapping.
		/// </summary>
		/// <returns>The list of grade maps.</returns>
		public List<DTOs.AppDTOs.GradeMap> GetGradeMaps()
		{
			List<DTOs.AppDTOs.GradeMap> maps = DTOs.AppDTOs.GradeMap.GetGradeMaps(this.GradeMapping);
			return maps;
		}

		/// <summary>
		/// Replaces the whole stored mapping with the serialized form of the given list.
		/// </summary>
		public void SetGradeMapping(List<DTOs.AppDTOs.GradeMap> gradeMaps)
		{
			this.GradeMapping = DTOs.AppDTOs.GradeMap.SetGradeMapping(gradeMaps);
		}

		/// <summary>
		/// Determines the grade type from the subjects taught in this grade.
		/// </summary>
		/// <returns>The grade type for the subjects of this grade.</returns>
		private Enums.GradeTypeForSubject GetGradeType()
		{
			// Any failure, such as a teacher info whose Subjects is null, yields Normal rather
			// than throwing. That keeps the title properties usable on partly loaded graphs.
			try
			{
				// When TeacherGradeInfos is null the Count is a null int, and null > 0 is false.
				// An unloaded collection therefore counts as having no such teacher.
				bool hasBiologyTeacher = TeacherGradeInfos?
					.Where(tgi => tgi.Subjects.Select(ss => ss.LogicalId).Contains((int)Enums.SubjectLogicalId.Biology))
					.Count() > 0;

				bool hasComputerTeacher = TeacherGradeInfos?
					.Where(tgi => tgi.Subjects.Select(ss => ss.LogicalId).Contains((int)Enums.SubjectLogicalId.ComputerScience))
					.Count() > 0;

				// Both subjects are checked first, so a grade with both gets BioAndComp rather
				// than Comp or Bio alone.
				if (hasBiologyTeacher && hasComputerTeacher)
				{
					return Enums.GradeTypeForSubject.BioAndComp;
				}
				else if (hasComputerTeacher)
				{
					return Enums.GradeTypeForSubject.Comp;
				}
				else if (hasBiologyTeacher)
				{
					return Enums.GradeTypeForSubject.Bio;
				}
				else
				{
					return Enums.GradeTypeForSubject.Normal;
				}
			}
			catch (Exception)
			{
				return Enums.GradeTypeForSubject.Normal;
			}
		}
	}
}
