/*
 * A subject list item that adds the class test categories offered for the subject.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
   public class SubjectDTO : ListItemDTO
    {
        public List<EnumInfo> ClassTestCategories { get; set; }
    }
}
