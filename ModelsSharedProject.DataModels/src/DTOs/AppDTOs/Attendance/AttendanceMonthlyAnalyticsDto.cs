/*
 * Pairs a count of attendance sessions in a month with the per-student attendance records.
 */
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance
{
    public class AttendanceMonthlyAnalyticsDto
    {
        public int NumAttendances { get; set; }
        public List<StudentAttendanceInfoDTO> StudentAttendanceInfoDTOs { get; set; }
    }
}
