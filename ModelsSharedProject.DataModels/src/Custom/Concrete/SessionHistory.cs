/*
 * A history entry that shares its key with a Session: Id is both its primary key and the foreign
 * key to Session, and SessionId is also required.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.eCommerce;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    public class SessionHistory
    {
        [Key]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Session")]
        public int Id { get; set; }
        [Required]
        public int SessionId { get; set; }
        public virtual Session Session { get; set; }
    }
}
