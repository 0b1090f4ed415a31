/*
 * Timetable period contract with a nullable number and type, plus a delegate that builds one from
 * a non-null number and PeriodType.
 */
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable
{
    public interface ITimeTablePeriod
    {
        int? Number { get; set; }

        PeriodType? PeriodType { get; set; }
    }

    public delegate ITimeTablePeriod TimeTablePeriodDel(int number, PeriodType periodType);
}
