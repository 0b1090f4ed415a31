/*
 * Holds one attendance record for a sortable list: its status, date, and entry and exit dates and
 * times. Each setter raises a property-change notification. The constructor chooses four columns,
 * and GetPropertyStringValue formats their values. Dates show as day of month and weekday, times
 * use the 24-hour clock, empty values show as a dash, and anything else goes to the base class.
 */
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews
{
    public class AttendanceInfoViewModel : ModelsSharedProject.DataModels.ViewModels.BaseSortableInfoViewModel
    {
        private StudentAttendanceStatus _AttendanceStatus;
        [System.ComponentModel.DataAnnotations.Display(Name = "Attendance Status")]
        public StudentAttendanceStatus AttendanceStatus
        {
            get => _AttendanceStatus;
            set
            {
                _AttendanceStatus = value;
                OnPropertyChanged(nameof(AttendanceStatus));
            }
        }

        private DateTime _DateTime;
        [System.ComponentModel.DataAnnotations.Display(Name = "Date")]
        public DateTime DateTime
        {
            get => _DateTime;
            set
            {
                _DateTime = value;
                OnPropertyChanged(nameof(DateTime));
            }
        }

        /// <summary>
        /// EntryDate and ExitDate are not among the column names set in the constructor.
        /// </summary>
        private DateTime? _EntryDateTime;
        public DateTime? EntryDate
        {
            get => _EntryDateTime;
            set
            {
                _EntryDateTime = value;
                OnPropertyChanged(nameof(EntryDate));
            }
        }

        private DateTime? _ExitDateTime;
        public DateTime? ExitDate
        {
            get => _ExitDateTime;
            set
            {
                _ExitDateTime = value;
                OnPropertyChanged(nameof(ExitDate));
            }
        }

        private TimeSpan? _EntryTime;
        [System.ComponentModel.DataAnnotations.Display(Name = "Entry Time")]
        public TimeSpan? EntryTime
        {
            get => _EntryTime;
            set
            {
                _EntryTime = value;
                OnPropertyChanged(nameof(EntryTime));
            }
        }


        private TimeSpan? _ExitTime;
        [System.ComponentModel.DataAnnotations.Display(Name = "Exit Time")]
        public TimeSpan? ExitTime
        {
            get => _ExitTime;
            set
            {
                _ExitTime = value;
                OnPropertyChanged(nameof(ExitTime));
            }
        }

        #region Constructors

        public AttendanceInfoViewModel()
        {
            // Names the four properties used as columns, in this order.
            ColumnNames = new List<string>()
            {
                nameof(DateTime),
                nameof(EntryTime),nameof(ExitTime),
                nameof(AttendanceStatus)
            };
        }

        #endregion

        #region override Methods

        protected override string GetPropertyStringValue(object propValue, string propName)
        {
            // A null value, or one whose text is empty, becomes "-" before any cast, so the casts
            // below never see null; a missing ExitTime shows "-".
            if (string.IsNullOrEmpty(propValue?.ToString()))
            {
                return "-";
            }

            if (propName == nameof(DateTime))
            {
                DateTime dateTime = (DateTime)propValue;
                // A date on the 5th that falls on a Tuesday gives "05, Tue", with the weekday name
                // taken from the current culture.
                return dateTime.ToString("dd, ddd");
            }
            else if (propName == nameof(EntryTime) || propName == nameof(ExitTime))
            {
                // Adds the time span to the record's date so it can be formatted as a clock time.
                // For example, 8 hours 30 minutes gives "08:30", while a span of 25 hours rolls
                // into the next day and shows "01:00".
                DateTime dateTime = this.DateTime.Date + (TimeSpan)propValue;
                return dateTime.ToString("HH:mm");
            }

            return base.GetPropertyStringValue(propValue, propName);

        }


        #endregion Methods
    }
}
