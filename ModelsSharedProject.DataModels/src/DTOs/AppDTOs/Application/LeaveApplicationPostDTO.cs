/*
 * Carries a posted leave application. Both the submission time and the requested leave dates
 * arrive as raw strings, and whoever receives them must parse them before use.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Application
{
    public class LeaveApplicationPostDTO : UploadsContainingDTO
    {
        public string DateTimeString { get; set; }
        public string LeaveDatesString { get; set; }
        public string Reason { get; set; }
        public string Details { get; set; }
        public int ParentId { get; set; }
        public int StudentId { get; set; }
        public int GradeId { get; set; }
        public string GradeName { get; set; }
        public LeaveApplicationStatus Status { get; set; }
    }
}
