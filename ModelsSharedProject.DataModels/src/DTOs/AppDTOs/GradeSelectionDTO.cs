using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
    /// <summary>
    /// The chosen grade id plus the available grades; only the name is excluded from JSON.
    /// </summary>
    public class GradeSelectionDTO
    {
        
        public int? CurrentGradeId { get; set; }

        /// <summary>
        /// Make it not available for processing in JSON context
        /// </summary>
        [JsonIgnore]
        public String CurrentGradeName { get; set; }

        public List<GradeDTO> Grades { get; set; }
    }
}
