/*
 * Pairs a grade's subjects with its teacher roles.
 */
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
   public class GradeInfoDTO
    {
        public List<SubjectDTO> Subjects { get; set; }

        public List<TeacherRoleDTO> TeacherRoles { get; set; }
    }
}
