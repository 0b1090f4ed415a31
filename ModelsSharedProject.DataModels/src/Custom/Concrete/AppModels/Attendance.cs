using Newtonsoft.Json;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Totals for one branch, grade and time. PresentPercentage is stored and is not recalculated
	/// automatically.
	/// </summary>
	public class Attendance : Abstract.DataBaseModel // Grouped attendance by Branch, Grade, and DateTime
	{
		/// <summary>
		/// The date and time of the attendance
		/// </summary>
		public DateTime DateTime { get; set; }

		/// <summary>
		/// The percentage of students present
		/// </summary>
		public double PresentPercentage { get; set; }

		/// <summary>
		/// The attendance type of the attendance
		/// </summary>
		public Enums.AttendanceType? AttendanceType { get; set; }

		public int? GradeId { get; set; }

		public virtual Grade Grade { get; set; }

		public int? BranchId { get; set; }

		public virtual Branch Branch { get; set; }

		public bool IsStaffAttendance { get; set; }

		/// <summary>
		/// Student attendance information for this attendance
		/// </summary>
		public virtual ICollection<StudentAttendanceInfo> StudentAttendanceInfos { get; set; }

		/// <summary>
		/// Calculates the attendance present percentage
		/// </summary>
		public double CalculateAttendancePresentPercentage()
		{
			// Each Present status counts as 1 and any other status as 0. For example, 3 present
			// out of 4 gives 75. An empty collection makes Average throw, and a null one throws as
			// well.
			return 100 * StudentAttendanceInfos.Select(s => s.AttendanceStatus == Enums.StudentAttendanceStatus.Present ? (double)1 : 0).Average();
		}
	}
}
