/*
 * Grade entry for direct staff editing that holds its subjects; Subjects is not initialised, so it
 * starts null.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Staff.DirectEditing
{
    public class StaffEditableGradeDto : BaseInfoViewModel
    {
       
       public List<StaffEditableSubjectDto> Subjects { get; set; }
    }
}
