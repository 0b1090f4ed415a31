using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json.Serialization;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable.Automation
{
    /// <summary>
    /// Per-grade requirements for timetable automation: the weekly period budget, the day-by-day
    /// schedule and the subject needs.
    /// </summary>
    public class TimeTableAutoGradeReqs : GroupItemDto
    {
        private int _WeeklyPeriodTally;
        private ObservableCollection<TimeTableAutoSubjectReqs> _SubjectRequirements;
        private bool _IsCompAndBioGroupable;
        private bool _GroupComputerAndBioTogether;

        public event EventHandler ComputerBioGroupedEvent;

        /// <summary>
        /// Represents the unique identifier for a branch.
        /// </summary>
        public int BranchId { get; set; }

        /// <summary>
        /// Represents the grade level of a student.
        /// </summary>
        public string GradeLevel { get; set; }

        /// <summary>
        /// Represents the break period number for a specific class or subject.
        /// </summary>
        public int? BreakPeriodNumber { get; set; }

        /// <summary>
        /// Represents the weekly period limit for a specific grade.
        /// </summary>
        public int WeeklyPeriodLimit { get; set; }

        /// <summary>
        /// Gets or sets the weekly period tally.
        /// </summary>
        public int WeeklyPeriodTally
        {
            get { return _WeeklyPeriodTally; }
            set
            {
                _WeeklyPeriodTally = value;
                OnPropertyChanged(nameof(WeeklyPeriodTally));
            }
        }

        /// <summary>
        /// Represents the periods for each day of a subject.
        /// </summary>
        public List<DayItem> DailySchedule { get; set; }

        /// <summary>
        /// Gets or sets the subject requirements for a specific entity.
        /// </summary>
        public ObservableCollection<TimeTableAutoSubjectReqs> SubjectRequirements
        {
            get { return _SubjectRequirements; }
            set
            {
                _SubjectRequirements = value;
                OnPropertyChanged(nameof(SubjectRequirements));
                // Raised alongside the subject list because the UI treats the grouping option as
                // depending on the subjects present, even though this setter does not change the
                // flag's value.
                OnPropertyChanged(nameof(IsCompAndBioGroupable));
            }
        }

        public bool IsCompAndBioGroupable
        {
            get { return _IsCompAndBioGroupable; }
            set
            {
                _IsCompAndBioGroupable = value;
                OnPropertyChanged(nameof(IsCompAndBioGroupable));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the computer subject and the biology subject should be grouped together.
        /// </summary>
        public bool GroupComputerAndBioTogether
        {
            get { return _GroupComputerAndBioTogether; }
            set
            {
                _GroupComputerAndBioTogether = value;
                OnPropertyChanged(nameof(GroupComputerAndBioTogether));

                // Fires on every assignment, including one that repeats the current value, so
                // handlers must tolerate repeats. The event args are null, so handlers must not
                // read them.
                ComputerBioGroupedEvent?.Invoke(this, null);
            }
        }

        /// <summary>
        /// A grade is valid only when the allocated periods exactly match the weekly limit, every
        /// day's settings are valid and every subject is valid. For example, a limit of 40 with a
        /// tally of 39 fails. DailySchedule and SubjectRequirements must be non-null or this
        /// throws.
        /// </summary>
        public bool IsGradeModelValid()
        {
            if (WeeklyPeriodTally == WeeklyPeriodLimit &&
                DailySchedule.Select(d => d.CreationSettingsViewModel).All(d => d.IsDayModelValid()) &&
                SubjectRequirements.All(a => a.IsSubjectModelValid()))
                return true;

            return false;
        }

        // this holds a backup of the original biology subjects
        [JsonIgnore]
        public List<TimeTableAutoSubjectReqs> BackupBiologySubjects { get; set; } = new List<TimeTableAutoSubjectReqs>();
    }
}
