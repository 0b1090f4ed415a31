/*
 * A TimeTableDay extended with a teacher print helper and its own list of teacher print period
 * helpers.
 */
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.TimeTable
{
    public class TimeTableDayTeacherPrintHelper:TimeTableDay
    {
        public TimeTableTeacherPrintHelper TimeTableHelper { get; set; }
        public List<TimeTablePeriodTeacherPrintHelper> TimeTablePeriods_ { get; set; }
    }
}
