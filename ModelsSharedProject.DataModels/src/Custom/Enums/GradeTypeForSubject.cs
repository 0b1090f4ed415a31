/*
 * Subject grade groups; Normal = 0 carries an empty Display name, while BioAndComp = 3 displays as
 * "Bio/Computer-Group".
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum GradeTypeForSubject
    {
        [Display(Name = "")]
        Normal,
        [Display(Name = "Bio-Group")]
        Bio,
        [Display(Name = "Computer-Group")]
        Comp,
        [Display(Name = "Bio/Computer-Group")]
        BioAndComp
    }
}
