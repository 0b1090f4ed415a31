/*
 * Holds the assignment fields to send when saving: the chosen subject and grade ids, both dates as
 * strings, the combined section text, the type and the linked learning slide ids.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
    public class AssignmentDetailPostDTO : UploadsContainingDTO
    {
        public int? CurrentSubjectId { get; set; }
        public int? CurrentGradeId { get; set; }

        public String DateTimeString { get; set; }
        public String TestDateTimeString { get; set; }

        public String AllAssignmentDetails { get; set; }
        public AssignmentTypes? AssignmentType { get; set; }

        public List<int> LearningSlideIds { get; set; }
    }
}
