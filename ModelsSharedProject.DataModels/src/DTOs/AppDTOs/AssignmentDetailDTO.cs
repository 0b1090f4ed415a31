/*
 * Holds one assignment's data for display and editing: branch and school names, subject and grade
 * pickers, linked learning slide ids, the assignment and test dates, and its text split into
 * homework, classwork and test sections. The sections also travel as one combined string.
 * Assigning AllAssignmentDetails splits it on AppConfig.AssignmentSeparator into the three section
 * properties, and GetAllAssignmentDetails joins them back in the same order. Each section setter
 * updates only its own field, so the combined string does not follow later section edits until
 * GetAllAssignmentDetails is called.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
    public class AssignmentDetailDTO : UploadsContainingDTO
    {
        public int AssignmentId { get; set; }
        public int BranchId { get; set; }
        public String BranchName { get; set; }
        public String SchoolName { get; set; }
        public bool IsNewAssignment { get; set; }
        public List<int> LearningSlideIds { get; set; }

        public SubjectSelectionDTO SubjectSelectionDTO { get; set; }
        public GradeSelectionDTO GradeSelectionDTO { get; set; }

        private DateTime dateTime;
        public DateTime DateTime
        {
            get
            {
                return dateTime;
            }
            set
            {
                dateTime = value;
                OnPropertyChanged("DateTime");
            }
        }

        private DateTime? _TestDateTime;
        public DateTime? TestDateTime
        {
            get
            {
                return _TestDateTime;
            }
            set
            {
                _TestDateTime = value;
                OnPropertyChanged("TestDateTime");
            }
        }

        private String allAssignmentDetails;
        public String AllAssignmentDetails
        {
            get
            {
                return allAssignmentDetails;
            }
            set
            {
                // The field is stored before the split because UpdateAssignmentSections reads the
                // property back; reversing these lines would split the previous value.
                allAssignmentDetails = value;

                UpdateAssignmentSections();

                OnPropertyChanged("AllAssignmentDetails");
            }
        }

        private String homeworkDetails;
        public String HomeworkDetails
        {
            get
            {
                return homeworkDetails;
            }
            set
            {
                homeworkDetails = value;
                OnPropertyChanged("HomeworkDetails");
            }
        }

        private String classworkDetails;
        public String ClassworkDetails
        {
            get
            {
                return classworkDetails;
            }
            set
            {
                classworkDetails = value;

                OnPropertyChanged("ClassworkDetails");
            }
        }

        private String testDetails;
        public String TestDetails
        {
            get { return testDetails; }
            set { testDetails = value; OnPropertyChanged("TestDetails");  }
        }

        public AssignmentTypes? AssignmentType { get; set; }

        public String GetAllAssignmentDetails()
        {
            // Each section is followed by the separator, with null read as empty, so with
            // separator S the result is homework S classwork S test S. Splitting that gives four
            // pieces, the last one empty, and only the first three are used.
            return (
                (HomeworkDetails == null ? "" : HomeworkDetails) + AppConfig.AssignmentSeparator 
                + (ClassworkDetails == null ? "" : ClassworkDetails) + AppConfig.AssignmentSeparator
                + (TestDetails == null ? "" : TestDetails) + AppConfig.AssignmentSeparator
            );
        }

        /// <summary>
        /// Overwrites only the sections the split produced. A string with no separator sets
        /// HomeworkDetails alone and leaves ClassworkDetails and TestDetails at their earlier
        /// values, and a null combined string changes nothing. Section text that contains the
        /// separator shifts the later pieces into the wrong sections.
        /// </summary>
        private void UpdateAssignmentSections()
        {
            if (AllAssignmentDetails != null)
            {
                string[] assignmentTypes = AllAssignmentDetails.Split(new string[] { AppConfig.AssignmentSeparator }, StringSplitOptions.None);
                if (assignmentTypes.Length > 0)
                {
                    HomeworkDetails = assignmentTypes[0];
                }
                
                if(assignmentTypes.Length > 1)
                {
                    ClassworkDetails = assignmentTypes[1];
                }

                if (assignmentTypes.Length > 2)
                {
                    TestDetails = assignmentTypes[2];
                }
            }
        }
    }
}
