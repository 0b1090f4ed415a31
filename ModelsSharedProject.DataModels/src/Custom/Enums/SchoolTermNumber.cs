/*
 * Terms are zero-based while labels are one-based: Term1 = 0 displays as "Term 1", and Term3 = 2
 * as "Term 3".
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum SchoolTermNumber
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "Term 1")]
        Term1,
        [System.ComponentModel.DataAnnotations.Display(Name = "Term 2")]
        Term2,
        [System.ComponentModel.DataAnnotations.Display(Name = "Term 3")]
        Term3,

        // Name the callers use for the member above.
        FirstTerm = Term1
    }
}
