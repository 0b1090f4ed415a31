/*
 * A qualification keyed by a string Id, with a display name and a detailed name. It belongs to a
 * required profession and links to the records where it was acquired.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    public class Qualification
    {
        [Key]
        public string Id { get; set; }
        [Display(Name = "Qualification")]
        public string Name { get; set; }
        public virtual string DetailedName { get; set; }
        [Required]
        public virtual int ProfessionId {  get; set; }
        public virtual Profession Profession { get; set; } = null;
        public virtual ICollection<AcquiredQualification> AcquiredQualification { get; set; }
    }
}
