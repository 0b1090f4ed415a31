using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
	/// <summary>
	/// A student's attendance for a day; NotApplicable means no mark is expected.
	/// </summary>
	public enum StudentAttendanceStatus
	{
		Present,
		Absent,
		[Display(Name = "On Leave")]
		OnLeave,
		[Display(Name = "N/A")]
		NotApplicable,

		// Names the callers use for the members above.
		IsPresent = Present,
		A = Absent,
		IsAbsent = Absent,
		StudentAttendanceState_AbsentNoReason = Absent,
		L = OnLeave,
		Leave = OnLeave
	}

	public static class StudentAttendanceStatusExtensions
	{
		/// <summary>
		/// The status as shown to users, e.g. "On Leave"; the same text as GetDisplayNameFromEnumValue.
		/// </summary>
		public static string GetDisplayName(this StudentAttendanceStatus status)
		{
			return status.GetDisplayNameFromEnumValue();
		}
	}
}
