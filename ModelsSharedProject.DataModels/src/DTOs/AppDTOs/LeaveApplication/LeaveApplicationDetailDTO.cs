using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.LeaveApplication
{
    /// <summary>
    /// The leave application form: a parent's (or student's) request, or a staff member's when
    /// StaffLeaveApplicationType is set. Leave dates travel in LeaveDatesString, joined by '#'.
    /// </summary>
    public class LeaveApplicationDetailDTO : UploadsContainingDTO
    {
        public int ModelId { get; set; }
        public bool IsNewModel { get; set; }
        public DateTime DateTime { get; set; }
        public string LeaveDatesString { get; set; }

        /// <summary>
        /// Read from and written to LeaveDatesString, so the dates picked are the dates sent.
        /// </summary>
        public List<DateTime> LeaveDates
        {
            get
            {
                if (string.IsNullOrEmpty(LeaveDatesString))
                    return new List<DateTime>();
                return LeaveDatesString.Split('#').Select(date => DateTime.Parse(date, CultureInfo.InvariantCulture)).ToList();
            }
            set
            {
                LeaveDatesString = value == null || value.Count == 0 ? null : string.Join("#", value.Select(date => date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
            }
        }
        public string Reason { get; set; }
        public string Details { get; set; }
        public string StaffComments { get; set; }
        public LeaveApplicationStatus Status { get; set; }
        public int ParentId { get; set; }
        public int StudentId { get; set; }
        public int GradeId { get; set; }
        public string StudentName { get; set; }
        public string GradeName { get; set; }
        public string BranchName { get; set; }
        public string BranchSchoolName { get; set; }
        public LeaveApplicationTypes? StaffLeaveApplicationType { get; set; }
        public List<StudentInfoDTO> Students { get; set; }
    }
}
