/*
 * Groups a list of AssignmentDTO records with lists of branch names and grade names.
 */
using ModelsSharedProject.DataModels.ViewModels;
using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
    public class AssignmentItemsDTO : BaseInfoViewModel
    {
        public List<String> BranchNames { get; set; }
        public List<String> GradeNames { get; set; }
        public List<AssignmentDTO> AssignmentDTOs { get; set; }
    }
}
