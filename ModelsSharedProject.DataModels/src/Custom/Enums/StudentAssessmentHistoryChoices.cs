/*
 * Assessment history views, BySubject = 0 through ManualAssessments = 4, with many aliases.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{

    public enum StudentAssessmentHistoryChoices
	{
		[Display(Name = "By Subject")]
		BySubject,
		[Display(Name = "By Assessment Category")]
		ByTestCategory,
		AllAssessments,
		AllAttendances,
		ManualAssessments,

		// Names the callers use for the members above.
		Subject = BySubject,
		Category = ByTestCategory,
		All = AllAssessments,
		OverallAssessment = AllAssessments,
		Attendance = AllAttendances,
		AttendanceReport = AllAttendances,
		/// <summary>
		/// Assessments maps to ManualAssessments = 4, not AllAssessments = 2; All and
		/// OverallAssessment are the aliases equal to 2.
		/// </summary>
		Assessments = ManualAssessments
	}
}
