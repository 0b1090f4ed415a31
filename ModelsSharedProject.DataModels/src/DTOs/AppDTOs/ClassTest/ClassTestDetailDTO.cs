/*
 * Holds the editable detail of a class test, including the grade and subject pickers, category,
 * terms, marks and student results. ClassTestCategory and SubjectSelectionDTO work together: a
 * null category falls back to the current subject's first category, and SetSingleGradeAndSubject
 * narrows both pickers to one grade and one subject, then re-picks the category from the refreshed
 * list. Several setters call OnPropertyChanged so bound views update. GetClassAverage reads
 * StudentClassTestInfoDTOs and uses -1 as the result when no average can be formed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Result;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest
{
    public class ClassTestDetailDTO : ResultModelDTO
    {

        public bool IsNewModel { get; set; }

        public DateTime DateTime { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Backing field for GradeMapping, so that setting it can raise a change notification.
        /// </summary>
        private string _GradeMapping;
        public string GradeMapping 
        { 
            get
            {
                return _GradeMapping;
            }

            set
            {
                _GradeMapping = value;
                OnPropertyChanged(nameof(GradeMapping));
            }
        }

        public int? SubjectId { get; set; }

        public int? SubjectResultId { get; set; }

        /// <summary>
        /// Compares by EnumKey, not by reference, because the category may come from a different
        /// EnumInfo instance. A null ClassTestCategory is not a manual assessment.
        /// </summary>
        public bool IsManualAssessmentClassTest 
        {
            get
            {
                EnumInfo manualAssessment = new EnumInfo() { ActualEnum = ClassTestGeneralCategories.ManualAssessment };
                return ClassTestCategory?.EnumKey == manualAssessment.EnumKey;
            }
        }

        /// <summary>
        /// Defaults to 10 for a new test whenever no other total is assigned.
        /// </summary>
        public double TotalMarks { get; set; } = 10;

        private EnumInfo _ClassTestCategory;
        public EnumInfo ClassTestCategory 
        {
            get
            {
                return _ClassTestCategory;
            }
            set
            {
                // A null value is replaced by the current subject's first test category when that
                // list has at least one entry. Null is stored only when there is no such list or
                // it is empty.
                if (value == null && this.SubjectSelectionDTO?.CurrentSubjectTestCategories?.Count > 0)
                {
                    _ClassTestCategory = this.SubjectSelectionDTO?.CurrentSubjectTestCategories[0];
                }
                else
                {
                    _ClassTestCategory = value;
                }

                // Raised on every set, including when the fallback category was substituted for
                // null.
                OnPropertyChanged(nameof(ClassTestCategory));
            }
        }

        public ClassTestGradeScheme GradingScheme { get; set; }
        private List<SchoolTermNumber> _SchoolTerms;
        public List<SchoolTermNumber> SchoolTerms
        {
            get
            {
                return _SchoolTerms;
            }
            // Replaces the whole list and notifies. Adding or removing items in the existing list
            // does not raise this notification.
            set
            {
                _SchoolTerms = value;
                OnPropertyChanged(nameof(SchoolTerms));
            }
        }

        public StudentClassTestGradingStatus Status { get; set; }

        public RecurrencePattern RecurrencePattern { get; set; }

        /// <summary>
        /// Averages MarksAttained over the students whose entries pass IsNumeric. It returns -1
        /// when the list is null or no entry passes. For example, marks 8 and 6 plus one
        /// non-numeric entry give (8 + 6) / 2 = 7.
        /// </summary>
        public double GetClassAverage()
        {
            if (StudentClassTestInfoDTOs == null)
            {
                return -1d;
            }
            else
            {
                List<StudentClassTestInfoDTO> sanitizedStudentClassTestInfoDTOs = StudentClassTestInfoDTOs.Where(s => s.IsNumeric()).ToList();
                if (sanitizedStudentClassTestInfoDTOs.Count > 0)
                {
                    return sanitizedStudentClassTestInfoDTOs.Select(s => Convert.ToDouble(s.MarksAttained)).Average();
                }
                else
                {
                    return -1d;
                }
            }
        }

        public List<StudentClassTestInfoDTO> StudentClassTestInfoDTOs { get; set; }
        public SubjectSelectionDTO SubjectSelectionDTO { get; set; }
        public GradeSelectionDTO GradeSelectionDTO { get; set; }
        /// <summary>
        /// Both selection DTOs must be set, and gradeId must be among the grades, or the grades[0]
        /// access below fails. The steps edit the grade and subject lists in place, so any other
        /// holder of those lists sees the narrowing.
        /// </summary>
        public void SetSingleGradeAndSubject(int gradeId, int subjectId)
        {
            this.GradeSelectionDTO.CurrentGradeId = gradeId;
            this.SubjectSelectionDTO.CurrentSubjectId = subjectId;
            // The categories are refreshed after CurrentSubjectId changes, so the lookup below
            // searches the new subject's categories.
            this.SubjectSelectionDTO.UpdateCurrentSubjectTestCategories();
            // Matches by EnumKey to find the refreshed list's instance of the current category. If
            // nothing matches, the old category is kept as it is.
            EnumInfo nextClassTestCategoryAsEnumInfo = this.SubjectSelectionDTO.CurrentSubjectTestCategories.Where(c => c.EnumKey == this.ClassTestCategory?.EnumKey).FirstOrDefault();
            if (nextClassTestCategoryAsEnumInfo != null)
            {
                this.ClassTestCategory = nextClassTestCategoryAsEnumInfo;
            }

            // Now whittling this.gradeSelectionDTO's grades and this.subjectSelectionDTO's subjects
            List<GradeDTO> grades = this.GradeSelectionDTO.Grades;
            List<SubjectDTO> subjects = this.SubjectSelectionDTO.Subjects;
            // ToList takes a snapshot before filtering, because removing items from a list while
            // enumerating it directly throws InvalidOperationException.
            foreach (GradeDTO grade in grades.ToList().Where(g => g.ModelId != gradeId))
            {
                grades.Remove(grade);
            }

            foreach (SubjectDTO subject in subjects.ToList().Where(g => g.ModelId != subjectId))
            {
                subjects.Remove(subject);
            }

            // Now just one gradeId and subjectId remains
            foreach (int subjectIdInGrade in grades[0].SubjectIds.Where(s => s != subjectId).ToList())
            {
                // The remaining grade keeps only subjectId in its SubjectIds. If several grades
                // shared gradeId, only the first one is trimmed.
                grades[0].SubjectIds.Remove(subjectIdInGrade);
            }
        }
    
    }
}
