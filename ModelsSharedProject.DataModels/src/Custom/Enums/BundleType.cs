/*
 * Two bundle enums: BundleSubjects, Standard = 0 through Custom = 4, and BundleType, whose four
 * members carry Display names such as "Only Books".
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{

    public enum BundleSubjects
	{
		Standard,
        Medical,
        Engineering,
        Computers,

        Custom,
    }
	 public enum BundleType
	{
		[Display(Name="Full Bundle")]
		Full,
        [Display(Name = "Only Books")]
        Books,
        [Display(Name = "Only Note Books")]
        NoteBooks,
        [Display(Name = "Entire Class")]
        EntireClass,
    }
}
