/*
 * Timetable build outcome: Successful = 0 or Unfeasible = 1.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum TimeTableCreationResult
    {
        Successful,
        Unfeasible
    }
}
