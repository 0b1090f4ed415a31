/*
 * Carries the periods changed in a timetable edit.
 */
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable
{
    public class TimeTableUpdateDto
    {
        public List<TimeTablePeriodDto> UpdatedPeriods { get; set; }
    }
}
