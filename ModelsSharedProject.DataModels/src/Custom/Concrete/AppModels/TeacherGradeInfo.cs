/*
 * Links one teacher to one grade and lists the teacher's roles and subjects for that grade. Both
 * keys are nullable ints marked Required, so validation rejects a missing value.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    public class TeacherGradeInfo : DataBaseModel
    {
        [Required]
        public int? TeacherId { get; set; }
        public Teacher Teacher { get; set; }
        [Required]
        public int? GradeId { get; set; }
        public Grade Grade { get; set; }
        public virtual ICollection<TeacherRole> TeacherRoles { get; set; }
        public virtual ICollection<Subject> Subjects { get; set; }
    }
}
