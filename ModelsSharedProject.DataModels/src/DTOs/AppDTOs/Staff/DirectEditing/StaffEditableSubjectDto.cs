/*
 * Subject entry for direct staff editing, with nullable ids and an AddOrRemove flag, all null
 * until assigned.
 */
using ModelsSharedProject.DataModels.ViewModels;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Staff.DirectEditing
{
    public class StaffEditableSubjectDto : BaseInfoViewModel
    {
        public int? TeacherGradeInfoId { get; set; }

        public int? SubjectId { get; set; }

        public int? SubjectName { get; set; }

        public int? SubjectShortName { get; set; }

        public bool? AddOrRemove { get; set; }
    }
}
