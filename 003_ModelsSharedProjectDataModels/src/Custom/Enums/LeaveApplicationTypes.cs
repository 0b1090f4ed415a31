using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Whether a leave request is made by a person for themselves or by staff.
    /// </summary>
    public enum LeaveApplicationTypes
    {
        Personal,
        Staff
    }
}
