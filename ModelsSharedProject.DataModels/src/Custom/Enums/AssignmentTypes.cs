/*
 * Assignment kinds; Multiple = 3 is the only one without a Display attribute.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    using System.ComponentModel.DataAnnotations;

    public enum AssignmentTypes
    {
        [Display(Name = "Homework")]
        Homework,
        [Display(Name = "Classwork")]
        Classwork,
        [Display(Name = "Test")]
        Test,

        Multiple
    }
}
