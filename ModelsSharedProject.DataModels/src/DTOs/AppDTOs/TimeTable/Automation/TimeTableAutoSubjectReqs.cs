/*
 * Holds one subject's period targets for a grade in automatic timetable generation and reports
 * edits through PropertyChanged plus two custom events. SubjectId, TargetWeeklyPeriods and
 * MaxDailyPeriods notify only on an actual change, while SubjectName notifies on every assignment.
 * ParentGrade refers to a TimeTableAutoGradeReqs and is left out of Newtonsoft.Json serialization.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable.Automation
{
    public class TimeTableAutoSubjectReqs : INotifyPropertyChanged
    {
        public event EventHandler WeeklyPeriodCountChangedEvent;
        public event EventHandler ComputerAndBiologyPairValueChangedEvent;
        [JsonIgnore]
        public TimeTableAutoGradeReqs ParentGrade { get; set; }

        private int _subjectId;
        public int SubjectId
        {
            get => _subjectId;
            set
            {
                if (_subjectId != value)
                {
                    _subjectId = value;
                    OnPropertyChanged(nameof(SubjectId));
                }
            }
        }
        public int LogicalSubjectId { get; set; }
        private string _SubjectName;
        public string SubjectName
        {
            get => _SubjectName; set
            {
                _SubjectName = value;
                OnPropertyChanged(nameof(SubjectName));
            }
        }
        private int _targetWeeklyPeriods;
        public int TargetWeeklyPeriods
        {
            get => _targetWeeklyPeriods;
            set
            {
                if (_targetWeeklyPeriods != value)
                {
                    _targetWeeklyPeriods = value;
                    OnPropertyChanged(nameof(TargetWeeklyPeriods));
                    // The sender is a Tuple of ParentGrade and this subject and the event args are
                    // null, so handlers must cast sender to Tuple<TimeTableAutoGradeReqs,
                    // TimeTableAutoSubjectReqs> to learn which grade and subject changed; it fires
                    // after PropertyChanged.
                    WeeklyPeriodCountChangedEvent?.Invoke(Tuple.Create(ParentGrade, this), null);
                    // Only a subject whose LogicalSubjectId is 9 also raises the pair event, with
                    // this object as sender.
                    if (LogicalSubjectId == 9)
                    {
                        ComputerAndBiologyPairValueChangedEvent?.Invoke(this, null);
                    }
                }
            }
        }
        private int _maxDailyPeriods;
        public int MaxDailyPeriods
        {
            get => _maxDailyPeriods;
            set
            {
                if (_maxDailyPeriods != value)
                {
                    _maxDailyPeriods = value;
                    OnPropertyChanged(nameof(MaxDailyPeriods));
                }
            }
        }
        public bool IsSubjectModelValid()
        {
            // Zero passes, so a subject with no weekly periods is still valid; only negative
            // counts fail.
            return TargetWeeklyPeriods >= 0 && MaxDailyPeriods >= 0;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
