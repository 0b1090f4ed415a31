/*
 * Supplies the choices for editing a period: a list of teachers, each carrying its own list of
 * subjects with full and short names.
 */
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable
{
    public class TimeTablePeriodEditDto
    {
        public List<TimeTableTeacherDto> TeacherDtos { get; set; }
    }
    public class TimeTableSubjectDto
    {
        public int SubjectId { get; set; }
        public string SubjectName { get; set; }
        public string ShortSubjectName { get; set; }
    }
    public class TimeTableTeacherDto
    {
        public int TeacherId { get; set; }
        public string TeacherName { get; set; }
        public List<TimeTableSubjectDto> Subjects { get; set; }
    }
}
