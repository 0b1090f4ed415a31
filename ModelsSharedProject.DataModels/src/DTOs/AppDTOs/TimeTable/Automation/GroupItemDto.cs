using ModelsSharedProject.DataModels.ViewModels;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable.Automation
{
    /// <summary>
    /// A named section of the timetable automation lists that can be expanded or collapsed.
    /// </summary>
    public class GroupItemDto : BaseSortableInfoViewModel
    {
        private string _HeaderName;
        public string HeaderName
        {
            get => _HeaderName;
            set
            {
                _HeaderName = value;
                OnPropertyChanged(nameof(HeaderName));
            }
        }

        private bool _IsExpanded;
        public bool IsExpanded
        {
            get => _IsExpanded;
            set
            {
                _IsExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }
    }
}
