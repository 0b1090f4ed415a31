/*
 * Records one student's sitting of one class test, with mark, attendance, grading status and
 * uploads; StudentId and ClassTestId are both required.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ClassTests
{
    public class StudentClassTestInfo : DataBaseModel
    {
        [Required]
        public int StudentId { get; set; }
        public virtual Student? Student { get; set; }

        [Required]
        public int ClassTestId { get; set; }
        public virtual ClassTest? ClassTest { get; set; }
      
        /// <summary>
        /// Held as text. ClassTest.GetClassAverage leaves out any value that does not parse as a
        /// number.
        /// </summary>
        public string? MarksAttained { get; set; }
        public StudentAttendanceStatus AttendanceStatus { get; set; }
        public StudentClassTestGradingStatus TestGradingStatus { get; set; }
      
        public virtual ICollection<Upload>? Uploads { get; set; }
    }
}
