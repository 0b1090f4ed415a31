/*
 * Holds the settings for laying out one timetable day: period count, period and recess lengths,
 * where recess falls and the start time. Each setter compares through lifted nullable equality and
 * notifies only on change, so assigning null over null raises nothing.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable
{
    public class TimeTableDayCreationInfoDto : INotifyPropertyChanged
    {
        /// <summary>
        /// Every setting is nullable, so it can stay unset, which IsDayModelValid rejects.
        /// </summary>
        private int? numPeriodsPerDay;
        private double? periodDuration;
        private double? recessDuration;
        private int? lastPeriodBeforeRecess;
        private TimeSpan? dailyStartTime;
        public int? NumPeriodsPerDay
        {
            get => numPeriodsPerDay;
            set
            {
                if (numPeriodsPerDay != value)
                {
                    numPeriodsPerDay = value;
                    OnPropertyChanged(nameof(NumPeriodsPerDay));
                }
            }
        }

        public double? PeriodDuration
        {
            get => periodDuration;
            set
            {
                if (periodDuration != value)
                {
                    periodDuration = value;
                    OnPropertyChanged(nameof(PeriodDuration));
                }
            }
        }

        public double? RecessDuration
        {
            get => recessDuration;
            set
            {
                if (recessDuration != value)
                {
                    recessDuration = value;
                    OnPropertyChanged(nameof(RecessDuration));
                }
            }
        }

        public int? LastPeriodBeforeRecess
        {
            get => lastPeriodBeforeRecess;
            set
            {
                if (lastPeriodBeforeRecess != value)
                {
                    lastPeriodBeforeRecess = value;
                    OnPropertyChanged(nameof(LastPeriodBeforeRecess));
                }
            }
        }
        public TimeSpan? DailyStartTime
        {
            get => dailyStartTime;
            set
            {
                if (dailyStartTime != value)
                {
                    dailyStartTime = value;
                    OnPropertyChanged(nameof(DailyStartTime));
                }
            }
        }
        public bool IsDayModelValid()
        {
            // Lifted comparisons with a null operand are false, so every field must be set.
            // Example: 8 periods, duration 40, recess 0, last period before recess 4 and a start
            // time pass; a null RecessDuration or a zero PeriodDuration fails.
            return (NumPeriodsPerDay > 0 && PeriodDuration > 0 && RecessDuration >= 0 && LastPeriodBeforeRecess > 0 && DailyStartTime.HasValue);
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setters pass property names explicitly, so the CallerMemberName default is not
        /// relied on.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
