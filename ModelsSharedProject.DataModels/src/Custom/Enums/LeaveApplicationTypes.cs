using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Whether a leave request is made by a person for themselves or by staff.
    /// </summary>
    public enum LeaveApplicationTypes
    {
        Personal,
        Staff,
        None,

        // Names the callers use for the members above.
        AdminOrTeacherLeaveApplication = Personal,
        StaffMemberLeaveApplication = Staff
    }
}
