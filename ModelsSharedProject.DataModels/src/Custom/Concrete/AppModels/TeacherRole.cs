/*
 * A named teacher role that can be attached both to teachers directly and to individual
 * teacher-grade records.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    public class TeacherRole : DataBaseModel
    {
        public string RoleName { get; set; }
        public virtual ICollection<Teacher> Teachers { get; set; }
        public virtual ICollection<TeacherGradeInfo> TeacherGradeInfos { get; set; }
    }
}
