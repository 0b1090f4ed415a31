/*
 * User role codes; Unknown = 0 is the default, and Auditor = 6 is the last.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum UserRoleCodeType
    {
        Unknown,
        Student,
        Teacher,
        SchoolAdmin,
        SchoolCoordinator,
        Accountant,
        Auditor
    }
}
