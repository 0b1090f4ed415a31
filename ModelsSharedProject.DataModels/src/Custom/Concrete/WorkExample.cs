/*
 * Records a completed work sample by file path and completion date, linked to professionals. The
 * Required id list defaults to null, so validation fails until it is assigned.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.eCommerce;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    public class WorkExample
    {
        [Key]
        public int Id { get; set; }
        public string ExampleFilePath { get; set; }
        public DateTime Completed { get; set; }

        [Required]
        public virtual List<int> ProfessionalIds { get; set; } = null;
        public virtual ICollection<Professional> Professionals { get; set; }
    }
}
