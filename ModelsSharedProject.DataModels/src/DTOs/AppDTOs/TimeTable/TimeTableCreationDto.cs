/*
 * Adds the target grade's id to a day's timetable creation settings.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable
{
    public class TimeTableCreationDto: TimeTableDayCreationInfoDto
    {
        public int GradeId { get; set; }
    }
}
