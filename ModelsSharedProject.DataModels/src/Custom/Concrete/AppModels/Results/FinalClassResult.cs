/*
 * The top-level result, gathering many SubjectResult and many ClassResult entries; each child
 * refers back through its own nullable FinalClassResultId.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ClassTests;
using ModelsSharedProject.DataModels.Custom.Enums;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Results
{
    public class FinalClassResult : ResultModel
    {
        /// <summary>
        /// 1:many
        /// </summary>
        public ICollection<SubjectResult> SubjectResults { get; set; }

        /// <summary>
        /// ClassResult holds a single FinalClassResultId, so each class result belongs to at most
        /// one final result.
        /// </summary>
        public ICollection<ClassResult> ClassResults { get; set; }

        public override object GetStudentResult(int studentId)
        {
            throw new NotImplementedException();
        }
    }
}
