/*
 * Recurrence options; Single = 0 is the default, and Other = 5 is the last.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum RecurrencePattern
    {
        Single,
        Daily,
        Weekly,
        BiWeekly,
        Monthly,
        Other
    }
}
