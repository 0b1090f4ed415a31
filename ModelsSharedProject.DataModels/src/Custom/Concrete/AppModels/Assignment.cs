/*
 * An assignment for a grade and subject, with uploads and learning slides attached. Details is a
 * delimited string, and IsTestPresent inspects its third segment.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning;
using ModelsSharedProject.DataModels.Custom.Enums;
using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    public class Assignment : DataBaseModel
    {
        public DateTime DateTime { get; set; }
        public DateTime? TestDateTime { get; set; }
        public string Details { get; set; }
        public int? GradeId { get; set; }
        public Grade Grade { get; set; }
        public int? SubjectId { get; set; }
        public Subject Subject { get; set; }
        public AssignmentTypes? AssignmentType { get; set; }
        public virtual ICollection<Upload> Uploads { get; set; }

        public virtual ICollection<LearningSlide> LearningSlides { get; set; }
        /// <summary>
        /// Returns true only when TestDateTime has a value and the third segment of Details is
        /// non-empty. A test date with two-segment Details gives false.
        /// </summary>
        public bool IsTestPresent()
        {
            if (!this.TestDateTime.HasValue)
                return false;
            else
            {
                // StringSplitOptions.None keeps empty segments, so the segment positions stay
                // fixed.
                string[] strings = Details?.Split(AppConfig.AssignmentSeparator, StringSplitOptions.None);
                return strings != null && strings.Length > 2 && !string.IsNullOrEmpty(strings[2]);
            }
        }
    }
}
