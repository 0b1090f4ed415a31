/*
 * Describes a dated session of a given type and duration between professionals and consumers, with
 * an acceptance flag and an optional history record. The data annotations drive how it is
 * displayed and validated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    public class Session
    {
        [Key]
        public int Id { get; set; }
        [Required]
        [DataType(DataType.Date)]
        [Display(Name = "Date (dd/mm/yyyy)")]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime Date { get; set; }
        private SessionTypes sessionTypes;
        public SessionTypes SessionType
        {
            get => sessionTypes;
            set => sessionTypes = value;
        }
        [Required]
        [DataType(DataType.Time)]
        [Display(Name = "Duration (hrs:mins)")]
        [DisplayFormat(DataFormatString = @"{0:hh\:mm}", ApplyFormatInEditMode = true)]
        public TimeSpan Duration { get; set; }
        private bool acceptedByProfessional = false;
        public bool AcceptedByProfessional
        {
            get => acceptedByProfessional;
            set => acceptedByProfessional = value;
        }
        public virtual SessionHistory SessionHistory { get; set; }


        /// <summary>
        /// Required with a null default means validation fails until this list is assigned;
        /// ConsumerIds below works the same way.
        /// </summary>
        [Required]
        public virtual List<int> ProfessionalIds { get; set; } = null;
        [Required]
        public virtual List<int> ConsumerIds { get; set; } = null;

        [Display(Name = "Professional Name")]
        public virtual ICollection<Professional> Professionals { get; set; }
        [Display(Name = "Consumer Name")]
        public virtual ICollection<Consumer> Consumers { get; set; }
    }
}
