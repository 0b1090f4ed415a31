/*
 * Named item built on BaseInfoViewModel whose Name setter reports each assignment through
 * OnPropertyChanged.
 */
using ModelsSharedProject.DataModels.ViewModels;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class BasicItemDTO : BaseInfoViewModel
    {
        string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Registers "Name" in the inherited TagProperties collection for every new instance.
        /// </summary>
        public BasicItemDTO()
        {
            TagProperties.Add("Name");
        }
    }
}
