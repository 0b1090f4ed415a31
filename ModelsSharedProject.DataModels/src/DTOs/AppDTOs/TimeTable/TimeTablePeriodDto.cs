/*
 * Describes one timetable period: grade, teacher and subject with display names, day number and
 * position, type, start time and duration, plus a nullable joint computer and biology flag. Most
 * fields are nullable, so a period may carry no teacher or subject.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using System;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable
{
    public class TimeTablePeriodDto : ITimeTablePeriod
    {
        public int? GradeId { get; set; }
        public int TimeTablePeriodId { get; set; }
        public int? TeacherId { get; set; }
        public string TeacherName { get; set; }
        public int? SubjectId { get; set; }
        public string SubjectName { get; set; }
        public string ShortSubjectName { get; set; }
        public int Duration { get; set; }
        public TimeSpan? StartTime { get; set; }  // Start time of the period
        public PeriodType? PeriodType { get; set; }
        public int? PeriodDayNumber { get; set; }
        public int? Number { get; set; }
        public bool? IsJointComputerAndBioPeriod { get; set; }
    }
}
