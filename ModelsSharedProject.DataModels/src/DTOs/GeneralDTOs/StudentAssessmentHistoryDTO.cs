using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.GeneralDTOs
{
    /// <summary>
    /// A student's assessments in one subject and school term, as the assessment history request
    /// returns them.
    /// </summary>
    public class StudentAssessmentHistoryDTO
    {
        public List<StudentClassTestInfoDTO> Assessments { get; set; } = new List<StudentClassTestInfoDTO>();
    }
}
