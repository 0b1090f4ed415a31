/*
 * Attendance event kinds: Entry = 0, the default, and Exit = 1.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum AttendanceType
    {
        Entry,
        Exit
    }
}
