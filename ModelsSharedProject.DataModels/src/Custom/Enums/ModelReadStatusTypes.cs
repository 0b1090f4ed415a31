/*
 * Read states; NotSeen = 0, not Unknown = 2, is the default value.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum ModelReadStatusTypes
    {
        [Display(Name = "Not Seen")]
        NotSeen,
        Seen,
        Unknown
    }
}
