/*
 * Represents a timetable day as a group item with its number and creation settings, whose setter
 * notifies on every assignment.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable;
using System.Linq;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable.Automation
{
    public class DayItem: GroupItemDto
    {
        /// <summary>
        /// First three characters of HeaderName: "Wednesday" gives "Wed".
        /// </summary>
        public string ShortDayName { get => string.Join("", HeaderName.Take(3));  }
        public int? DayNumber { get; set; }
        public TimeTableDayCreationInfoDto CreationSettingsViewModel
        {
            get => _CreationSettingsViewModel;
            set
            {
                _CreationSettingsViewModel = value;
                OnPropertyChanged(nameof(CreationSettingsViewModel));
            }
        }
        private TimeTableDayCreationInfoDto _CreationSettingsViewModel;

    }


}
