/*
 * A class-level result built on ResultModel, which supplies its date, school term, grade mapping
 * and hidden flag. It may point to one FinalClassResult through a nullable foreign key, and it
 * owns many SubjectResult rows. Each of those rows points back through its own ClassResultId, so
 * the two sides form a one-to-many pair.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ClassTests;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Results
{
    /// <summary>
    /// Adds only the links to the final result and to the subject results; everything else comes
    /// from ResultModel.
    /// </summary>
    public class ClassResult : ResultModel
    {
        /// <summary>
        /// 1:1
        /// </summary>
        public int? FinalClassResultId { get; set; }

        /// <summary>
        /// 1:1
        /// </summary>
        public virtual FinalClassResult FinalClassResult { get; set; }

        /// <summary>
        /// 1:many
        /// </summary>
        public ICollection<SubjectResult> SubjectResults { get; set; }

        public override object GetStudentResult(int studentId)
        {
            throw new NotImplementedException();
        }
    }
}
