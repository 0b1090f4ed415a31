/*
 * Timetable period kinds, Regular = 0 through Limbo = 7, each with a Display name, followed by
 * aliases that map onto them.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    using System.ComponentModel.DataAnnotations;

    public enum PeriodType
    {
        [Display(Name = "Regular")]
        Regular,
        [Display(Name = "Break")]
        Recess,
        [Display(Name = "Free")]
        Free,
        [Display(Name = "P.E")]
        PE,
        [Display(Name = "Library")]
        Library,
        [Display(Name = "Custom")]
        Custom,
        [Display(Name = "Holding Block")]
        HoldingBlock,
        [Display(Name = "Limbo")]
        Limbo,

        // Names the callers use for the members above.
        Normal = Regular,
        Class = Regular,
        /// <summary>
        /// Break equals Recess = 1, matching Recess's Display name "Break"; Class and Normal both
        /// equal Regular = 0.
        /// </summary>
        Break = Recess,
        FreePeriod = Free
    }
}
