/*
 * Groups class tests under a category name and a weight, hanging off an optional SubjectResult.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ClassTests;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Results
{
    public class ClassTestResultGroup : ResultModel
    {
        public string ClassTestCategory { get; set; }
        /// <summary>
        /// Nullable, so a group can exist without a subject result;
        /// SubjectResult.ClassTestResultGroups is the other side of this link.
        /// </summary>
        public int? SubjectResultId { get; set; }
        public virtual SubjectResult SubjectResult { get; set; }
        public double Weight { get; set; }
        /// <summary>
        /// SubjectResult reads only the first test of the first group, so the order of this
        /// collection decides what it reports.
        /// </summary>
        public ICollection<ClassTest> ClassTests { get; set; }

        public override object GetStudentResult(int studentId)
        {
            throw new NotImplementedException();
        }
    }
}
