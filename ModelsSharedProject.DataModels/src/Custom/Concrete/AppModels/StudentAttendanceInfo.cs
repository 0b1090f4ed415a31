/*
 * Join entity recording one student's status in one attendance. It links to the student and to the
 * attendance through an id and a navigation property for each.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    /// <summary>
    /// One student's status in one attendance.
    /// </summary>
    public class StudentAttendanceInfo : DataBaseModel
    {
        public int StudentId { get; set; }
        public virtual Student Student { get; set; }
        public int AttendanceId { get; set; }
        public virtual Attendance Attendance { get; set; }
        /// <summary>
        /// The status is held per pairing, so a student in several attendances has a separate row
        /// and status for each.
        /// </summary>
        public StudentAttendanceStatus AttendanceStatus { get; set; }
    }
}
