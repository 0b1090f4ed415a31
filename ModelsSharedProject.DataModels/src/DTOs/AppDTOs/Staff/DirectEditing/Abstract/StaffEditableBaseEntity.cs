using ModelsSharedProject.DataModels.ViewModels;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Staff.DirectEditing.Abstract
{
    /// <summary>
    /// Base for staff grade and subject edits. A row either adds or removes an entity, optionally
    /// keyed to the record being replaced.
    /// </summary>
    public abstract class StaffEditableBaseEntity: BaseInfoViewModel
    {
        /// <summary>
        /// Optional reference key to the entity whose values are being replaced. Necessary for replacing subjects and grades
        /// </summary>
        public int? TeacherGradeInfoId { get; set; }

        /// <summary>
        /// If true, add the entity, otherwise remove the entity
        /// </summary>
        public bool? AddOrRemove { get; set; }
    }
}
