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
		NotApplicable
	}
}
