/*
 * Makes the abstract result type concrete for one subject, adding a grade mapping string, a
 * manual-grading flag and per-group results.
 */
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Student
{
    public class StudentSubjectResultViewModel : StudentResultDTO
    {
        public string SubjectGradeMapping { get; set; }
        public bool IsManuallyGradedResult { get; set; }

        public List<StudentClassTestGroupResultViewModel> ClassTestGroupDTOs { get; set; }
    }
}
