using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{ 

	/// <summary>
	/// Marking state of a student's class test; NotApplicable means no marking is expected.
	/// </summary>
	public enum StudentClassTestGradingStatus
	{
		Pending,
		Marked,

		[Display(Name="N/A")]
		NotApplicable,

		// Names the callers use for the members above.
		PendingGrading = Pending,
		Graded = Marked,
		AllStudentsGraded = Marked,
		Completed = Marked,
		NA = NotApplicable
	}
}
