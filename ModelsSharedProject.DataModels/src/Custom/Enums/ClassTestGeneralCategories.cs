/*
 * Class test categories, Dictation = 0 through ListeningAndSpeaking = 24; members whose label
 * differs from the member name carry a Display name.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{

    public enum ClassTestGeneralCategories
	{
		Dictation,
		Listening,
        Speaking,
        Nazra,
        [Display(Name = "Weekly Test")]
        WeeklyTest,
        [Display(Name = "Monthly Test")]
        MonthlyTest,
        [Display(Name = "Term Exam")]
        TermExam,
        [Display(Name = "Final Exam")]
        FinalExam,
        /// <summary>
        /// SummerHoliday = 8 displays as "Summer Vacation Homework", so its label differs in
        /// wording, not just spacing.
        /// </summary>
        [Display(Name = "Summer Vacation Homework")]
        SummerHoliday,
        /// <summary>
        /// Other = 9 sits mid-list, so it is not the highest value; Comprehension follows at 10.
        /// </summary>
        Other,
        Comprehension,
        [Display(Name = "Oral")]
        Oral,
        Grammar,
        Vocabulary,
        Writing,
        [Display(Name = "Manual Assessment")]
        ManualAssessment,
        Language,
        [Display(Name = "Hand Writing")]
        HandWriting,
        [Display(Name = "Hand Work")]
        HandWork,
        Drawing,
        Practical,
        Written,
        Theory,
        Reading,
        [Display(Name = "Listening/Speaking")]
        ListeningAndSpeaking
    }
}
