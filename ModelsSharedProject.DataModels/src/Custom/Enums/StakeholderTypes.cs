/*
 * Stakeholder groups, Head = 0 through Principal = 7, with plural Display names such as
 * "Teachers"; Campus = 4 is labelled "Campus Details".
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum StakeholderTypes
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "Heads")]
        Head,
        [System.ComponentModel.DataAnnotations.Display(Name = "Teachers")]
        Teacher,
        [System.ComponentModel.DataAnnotations.Display(Name = "Students")]
        Student,
        [System.ComponentModel.DataAnnotations.Display(Name = "Domestic Staff")]
        DomesticStaff,
        [System.ComponentModel.DataAnnotations.Display(Name = "Campus Details")]
        Campus,
        [System.ComponentModel.DataAnnotations.Display(Name = "Admins")]
        Admin,
        [System.ComponentModel.DataAnnotations.Display(Name = "Coordinators")]
        Coordinator,
        [System.ComponentModel.DataAnnotations.Display(Name = "Principals")]
        Principal,

        // Names the callers use for the members above.
        CampusHead = Head,
        Faculty = Teacher,
        BranchStaff = DomesticStaff,
        /// <summary>
        /// SUBSIDIARY and Personnel both equal Campus = 4, so three names share one value, and
        /// reading 4 back as a name may give any of them.
        /// </summary>
        SUBSIDIARY = Campus,
        Personnel = Campus
    }
}
