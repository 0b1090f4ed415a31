/*
 * Access groups, OwnerOnly = 0 through Anyone = 5; OwnerOnly is the default value.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum AppAccessGroups
    {
        OwnerOnly,
        AdminsOnly,
        StaffOnly,
        TeachersOnly,        
        FamilyLinkOnly,
        Anyone
    }
}
