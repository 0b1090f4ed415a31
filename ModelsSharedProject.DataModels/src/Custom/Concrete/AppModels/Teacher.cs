using Object = ModelsSharedProject.DataModels.Custom.Abstract.StaffMember;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Represents a teacher in the application.
	/// </summary>
	public class Teacher : Object
	{
		/// <summary>
		/// Gets or sets the collection of TeacherGradeInfo associated with the teacher.
		/// </summary>
		public virtual ICollection<TeacherGradeInfo> TeacherGradeInfos { get; set; }

		/// <summary>
		/// Gets the staff role associated with teachers.
		/// </summary>
		/// <returns>A string representing the staff role of teachers.</returns>
		public override string GetStaffRole() => "Teacher";

		/// <summary>
		/// Gets or sets the collection of timetable periods associated with this teacher.
		/// </summary>
		public virtual ICollection<TimeTable.TimeTablePeriod> TimeTablePeriods { get; set; }

		/// <summary>
		/// Gets a list of tags associated with the teacher, including the grades and subjects that they teach.
		/// </summary>
		/// <returns>A list of tags associated with the teacher.</returns>
		public override List<string> GetTagsList()
		{
			List<string> tags = new();

			// A null TeacherGradeInfos gives empty lists. Each info's Grade must be loaded, or
			// Fullname throws.
			var grades = TeacherGradeInfos != null
					? TeacherGradeInfos.Select(tgi => tgi.Grade.Fullname).ToList()
					: new List<string>();

			var gradeToSubjects = TeacherGradeInfos != null
				? TeacherGradeInfos.SelectMany(tgi => tgi.Subjects.Select(s => s.Name))
					.ToList()
				: new List<string>();

			// Subject names are deduplicated and come first. Grade full names follow and keep any
			// duplicates.
			tags.AddRange(gradeToSubjects.Distinct());

			tags.AddRange(grades);

			return tags;
		}

		/// <summary>
		/// Synchronizes the relationship between teachers and their associated grades and branches.
		/// </summary>
		/// <param name="teacher">The teacher to synchronize.</param>
		public static void SyncTeacherGradeInfoAndTeacherBranches(Teacher teacher)
		{
			// Requires TeacherGradeInfos, each Grade and each Branch to be loaded. A branch is
			// added only when it is not already among the active branches.
			var branches = teacher.TeacherGradeInfos.Select(tt => tt.Grade.Branch)
				.ToList();
			foreach (var branch in branches)
			{
				if (!teacher.ActiveBranches.Contains(branch))
				{
					teacher.Branches.Add(branch);
				}
			}
		}
	}

	/// <summary>
	/// Represents a helper class for seeding teacher data.
	/// </summary>
	public class TeacherSeedHelper : Teacher
	{
		/// <summary>
		/// Gets or sets the unique identifier for the branch associated with this teacher.
		/// </summary>
		public int BranchId { get; set; }

		/// <summary>
		/// Gets or sets the unique identifier for the grade associated with this teacher.
		/// </summary>
		public int GradeId { get; set; }

		/// <summary>
		/// Gets or sets the unique identifier for the subject associated with this teacher.
		/// </summary>
		public int SubjectId { get; set; }

		/// <summary>
		/// Gets or sets the name of the subject associated with this teacher.
		/// </summary>
		public string SubjectName { get; set; }
	}
}
