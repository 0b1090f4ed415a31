/*
 * Bundles one student's class-test results and attendance records into a single payload for staff,
 * alongside the fields inherited from BaseInfoViewModel.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.ViewModels;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Analytics
{
    public class StudentAnalyticsForStaffDTO : BaseInfoViewModel
    {
        public List<StudentClassTestInfoDTO> StudentClassTestInfoDTOs { get; set; }
        public List<StudentAttendanceInfoDTO> StudentAttendanceInfoDTOs { get; set; }
    }
}
