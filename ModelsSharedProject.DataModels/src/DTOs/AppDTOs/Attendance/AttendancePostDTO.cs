/*
 * Extends the attendance detail payload with its date and time as text.
 */
namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance
{
    public class AttendancePostDTO : AttendanceDetailDTO
    {
        public string DateTimeString {get;set;}
    }
}
