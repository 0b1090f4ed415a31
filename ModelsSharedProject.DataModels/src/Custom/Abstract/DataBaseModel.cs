/*
 * Base of persisted entities: a key, optional created and updated times, an owning identity id and
 * a dormant flag, a validation hook that passes by default, and change notification for subclass
 * setters.
 */
using ModelsSharedProject.DataModels.Custom.Interfaces;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ModelsSharedProject.DataModels.Custom.Abstract
{
    public abstract class DataBaseModel : INotifyPropertyChanged, IModelValidator
    {
        private int id;
        [Key]
        public int Id { get=>id; set=>id=value; }
        public DateTime? DateCreated { get; set; }
        public DateTime? DateUpdated { get; set; }
        public string? IdentityUserId { get; set; }
        public bool IsDormant { get; set; }

        public virtual bool IsModelValid()
        {
            return true;
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// A setter that calls this with no argument gets its own name filled in by the compiler;
        /// with no subscriber nothing is raised.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged is not null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
