using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Student
{
    /// <summary>
    /// One student's combined result over a group of class tests. ClassTestId holds the group's
    /// id and the marks are the group's combined marks.
    /// </summary>
    public class StudentClassTestGroupResultViewModel : StudentClassTestInfoDTO
    {
        /// <summary>
        /// The student's results in the tests counted for this group.
        /// </summary>
        public List<StudentClassTestInfoDTO> ClassTestDTOs { get; set; }
    }
}
