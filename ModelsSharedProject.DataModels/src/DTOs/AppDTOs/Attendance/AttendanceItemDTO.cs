/*
 * Holds one attendance session as a list item whose display strings all derive from one DateTime,
 * so a changed DateTime raises change notifications for every dependent string at once.
 */
using ModelsSharedProject.DataModels.ViewModels;
using System;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance
{
    public class AttendanceItemDTO : ListItemDTO
    {
        private DateTime _DateTime;
        public DateTime DateTime
        {
            get => _DateTime;
            set
            {
                if (value != _DateTime)
                {
                    _DateTime = value;
                    OnPropertyChanged(nameof(DateTime));
                    OnPropertyChanged(nameof(Day));
                    OnPropertyChanged(nameof(Month));
                    OnPropertyChanged(nameof(DisplayDay));
                    OnPropertyChanged(nameof(DisplayTime));
                    OnPropertyChanged(nameof(DisplayLabel));
                }
            }
        }
        public string Day { get => DateTime.ToString("dd"); }
        public string Month { get => DateTime.ToString("MMM"); }
        public string DisplayDay { get => DateTime.ToString("ddd"); }
        /// <summary>
        /// HH gives a 24-hour hour and tt the AM/PM designator, so 14:05 shows as "14:05 PM" under
        /// an English culture; every format here follows the current culture.
        /// </summary>
        public string DisplayTime { get => DateTime.ToString("HH:mm tt"); }
        public string DisplayLabel { get => DisplayDay + " - " + DisplayTime; }
        public double PresentPercentage { get; set; }
    }
}
