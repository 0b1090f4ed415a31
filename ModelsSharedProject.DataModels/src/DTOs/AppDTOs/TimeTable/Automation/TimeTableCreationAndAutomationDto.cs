/*
 * Top-level observable input for building a time table: a branch id, a name, per-day creation
 * settings and per-grade requirement groups. It implements INotifyPropertyChanged itself instead
 * of inheriting a base view model. Its setters raise PropertyChanged for the property just set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable.Automation
{
    public class TimeTableCreationAndAutomationDto : INotifyPropertyChanged
    {
        private string _TimeTableName;
        private List<TimeTableDayCreationInfoDto> _timeTableDayCreationInfos;
        private List<TimeTableAutoGradeReqs> _GradeGroups;

        /// <summary>
        /// Represents the unique identifier for a branch.
        /// </summary>
        public int BranchId { get; set; }

        /// <summary>
        /// Gets or sets the name of the time table.
        /// </summary>
        public string TimeTableName
        {
            get { return _TimeTableName; }
            set
            {
                // Raised on every assignment, even when the name is unchanged.
                _TimeTableName = value;
                OnPropertyChanged(nameof(TimeTableName));
            }
        }

        /// <summary>
        /// Represents a collection of TimeTableDayCreationInfoDto objects.
        /// </summary>
        public List<TimeTableDayCreationInfoDto> TimeTableDayCreationInfos
        {
            get { return _timeTableDayCreationInfos; }
            set
            {
                // Compared by reference: assigning a new list notifies, but adding to or removing
                // from the current list raises nothing, and GradeGroups behaves the same way.
                if (_timeTableDayCreationInfos != value)
                {
                    _timeTableDayCreationInfos = value;
                    OnPropertyChanged(nameof(TimeTableDayCreationInfos));
                }
            }
        }

        /// <summary>
        /// Represents a collection of grade groups.
        /// </summary>
        public List<TimeTableAutoGradeReqs> GradeGroups
        {
            get { return _GradeGroups; }
            set
            {
                if (_GradeGroups != value)
                {
                    _GradeGroups = value;
                    OnPropertyChanged(nameof(GradeGroups));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no argument is given, though
        /// the setters here pass nameof explicitly; the null-conditional invoke makes a call with
        /// no subscribers do nothing.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
