/*
 * Returns a timetable by id with its periods, periods per day and a nullable flag marking the
 * schedule read-only.
 */
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable
{
    public class TimeTableDetailDto
    {
        public bool? IsReadOnlySchedule { get; set; }
        public int TimeTableId { get; set; }
        public int? NumPeriodsPerDay { get; set; }
        public List<TimeTablePeriodDto> TimeTablePeriodDtos { get; set; }
    }
}
