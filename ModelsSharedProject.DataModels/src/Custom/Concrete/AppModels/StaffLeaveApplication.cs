/*
 * Ties a leave application, with the fields BaseLeaveApplication holds, to one staff member, kept
 * both as an id and as a navigation property.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    /// <summary>
    /// A staff member's leave application.
    /// </summary>
    public class StaffLeaveApplication : BaseLeaveApplication
    {
        public int StaffMemberId { get; set; }
        public virtual StaffMember StaffMember { get; set; }
    }
}
