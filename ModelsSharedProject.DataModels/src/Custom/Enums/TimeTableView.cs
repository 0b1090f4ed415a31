/*
 * Timetable views with Display labels, AssignedSubjectView = 0 through
 * TeachersPersonalClassViewForAdmins = 3.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    using System.ComponentModel.DataAnnotations;

    public enum TimeTableView
    {
        [Display(Name = "Subjects Assigned")]
        AssignedSubjectView,
        [Display(Name = "Teachers and Subjects Assigned")]
        AssignedTeacherView,
        [Display(Name = "My Schedule")]
        TeachersPersonalClassView,
        [Display(Name = "Teachers' Schedule")]
        TeachersPersonalClassViewForAdmins,

        // Names the callers use for the members above.
        All = AssignedTeacherView,
        /// <summary>
        /// All maps to AssignedTeacherView = 1, not to 0, which ByDayNumber takes; ByTeacher and
        /// TeacherTimetable both map to 3.
        /// </summary>
        ByDayNumber = AssignedSubjectView,
        OnlyByMySchedule = TeachersPersonalClassView,
        ByTeacher = TeachersPersonalClassViewForAdmins,
        TeacherTimetable = TeachersPersonalClassViewForAdmins
    }
}
