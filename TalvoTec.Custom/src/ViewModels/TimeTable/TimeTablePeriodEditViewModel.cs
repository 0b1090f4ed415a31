/*
 * Edits one timetable period: the user picks a teacher and subject and may change its start time
 * and duration in minutes. Choosing a teacher rebuilds AvailableSubjects and preselects its first
 * subject. SaveCommand writes the choices into OriginalTimeTablePeriodViewModel, then repacks that
 * day's periods end to end from the first to the last non-free, non-recess period. It raises the
 * period's update alert, posts every period of that day to "TimeTables/UpdatePeriods" and pops the
 * page. The in-memory periods are already changed before the request is sent, whatever the server
 * answers.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace TalvoTec.Custom.ViewModels.TimeTable
{
    public class TimeTablePeriodEditViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Duration is in minutes, because EndTime and the repacking step both convert it with
        /// TimeSpan.FromMinutes.
        /// </summary>
        private int duration;

        private TimeSpan? startTime;

        private TimeTableTeacherViewModel selectedTeacher;

        private ObservableCollection<TimeTableSubjectViewModel> availableSubjects;

        private ObservableCollection<TimeTableTeacherViewModel> teacherDtos;

        private TimeTableSubjectViewModel selectedSubject;
        private bool _IsBusy;

        public int Duration
        {
            get => duration;
            set
            {
                if (duration != value)
                {
                    duration = value;
                    OnPropertyChanged(nameof(Duration));
                }
            }
        }
        public TimeSpan? StartTime
        {
            get => startTime;
            set
            {
                if (startTime != value)
                {
                    startTime = value;
                    OnPropertyChanged(nameof(StartTime));
                }
            }
        }
        /// <summary>
        /// Computed on each read rather than stored, so it follows StartTime and Duration: 08:00
        /// with 40 minutes gives 08:40. It is null whenever StartTime is null.
        /// </summary>
        public TimeSpan? EndTime => StartTime + TimeSpan.FromMinutes(Duration);

        public TimeTableTeacherViewModel SelectedTeacher
        {
            get => selectedTeacher;
            set
            {
                if (selectedTeacher != value)
                {
                    selectedTeacher = value;
                    OnPropertyChanged(nameof(SelectedTeacher));
                    // Choosing a teacher rebuilds the subject list and resets SelectedSubject. To
                    // select a specific subject, set SelectedTeacher first and SelectedSubject
                    // afterwards, or the subject choice is overwritten.
                    UpdateSubjects();
                }
            }
        }
        public ObservableCollection<TimeTableSubjectViewModel> AvailableSubjects
        {
            get => availableSubjects;
            // The setter is private, so only UpdateSubjects replaces the collection, always with a
            // new instance built from the selected teacher.
            private set
            {
                if (availableSubjects != value)
                {
                    availableSubjects = value;
                    OnPropertyChanged(nameof(AvailableSubjects));
                }
            }
        }
        public ObservableCollection<TimeTableTeacherViewModel> TeacherDtos
        {
            get => teacherDtos;
            set
            {
                if (teacherDtos != value)
                {
                    teacherDtos = value;
                    OnPropertyChanged(nameof(TeacherDtos));
                }
            }
        }

        public TimeTableSubjectViewModel SelectedSubject
        {
            get => selectedSubject;
            set
            {
                if (selectedSubject != value)
                {
                    selectedSubject = value;
                    OnPropertyChanged(nameof(SelectedSubject));
                }
            }
        }
        /// <summary>
        /// Notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsBusy
        {
            get => _IsBusy;
            set
            {
                _IsBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }
        public ICommand SaveCommand { get; set; }

        // Event for notifying the UI of changes
        public event PropertyChangedEventHandler PropertyChanged;

        // Data received into the class

        public TimeTablePeriodViewModel OriginalTimeTablePeriodViewModel { get; set; }

        /// <summary>
        /// SaveAsync dereferences OriginalTimeTablePeriodViewModel and SelectedTeacher, so both
        /// must be assigned before SaveCommand runs.
        /// </summary>
        public TimeTablePeriodEditViewModel()
        {
            SaveCommand = new Command(async () => await SaveAsync());
        }

        private async Task SaveAsync()
        {
            IsBusy = true;
            // Teacher, subject and period type are copied first, so the repacking and the DTO
            // below see the new assignment.
            CloneToTargetPeriod(OriginalTimeTablePeriodViewModel);

            // Timing is copied only when it differs. MakePeriodsAdjacent then rewrites start times
            // from the day's own sequence, so an edited StartTime can still be moved.
            if (StartTime != OriginalTimeTablePeriodViewModel.StartTime ||
                Duration != OriginalTimeTablePeriodViewModel.Duration)
            {
                OriginalTimeTablePeriodViewModel.StartTime = StartTime;
                OriginalTimeTablePeriodViewModel.Duration = Duration;
            }
            // Repacking runs after the new Duration is stored, so the periods following the edited
            // one shift by the changed length.
            MakePeriodsAdjacent();
            // The UI alert is raised only after all neighbouring start times have settled, so
            // listeners read a consistent day.
            OriginalTimeTablePeriodViewModel.RaisePeriodUpdatedAlert();

            // The DTO is built after repacking, so it carries the shifted times of the
            // neighbouring periods and not just the edited period.
            TimeTableUpdateDto updateDto = GetTimeTableUpdateDto();

            HttpResponseMessage response = await StaticReferences.HttpCommsObject.PostEntity(updateDto, "TimeTables/UpdatePeriods",
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.IsSuccessStatusCode)
            {
                await Shell.Current.DisplayAlert("Success", "Period has been updated.", "Ok");
            }
            else
            {
                await Shell.Current.DisplayAlert("System Error", "Period could not be updated. Please try again later.", "Ok");
            }
            // The busy flag is cleared and the page popped on both outcomes, so a failed save also
            // closes the editor.
            IsBusy = false;
            await Shell.Current.Navigation.PopAsync();
        }

        /// <summary>
        /// builds a Time Table update dto by copying all available periods and converting them
        /// </summary>
        /// <returns></returns>
        private TimeTableUpdateDto GetTimeTableUpdateDto()
        {
            // Only periods with the edited period's PeriodDayNumber are sent. Each is flattened
            // into a TimeTablePeriodDto whose TimeTablePeriodId identifies the record being
            // updated.
            List<TimeTablePeriodDto> periodDtos = OriginalTimeTablePeriodViewModel.AllOrganizedPeriods.Where(p => p.PeriodDayNumber == OriginalTimeTablePeriodViewModel.PeriodDayNumber)
                .ToList().Select(p => new TimeTablePeriodDto()
                {
                    Duration = p.Duration,
                    PeriodType = p.PeriodType,
                    StartTime = p.StartTime,
                    SubjectId = p.SubjectId,
                    TeacherId = p.TeacherId,
                    TimeTablePeriodId = p.TimeTablePeriodId
                }).ToList();

            return new TimeTableUpdateDto()
            {
                UpdatedPeriods = periodDtos
            };
        }
        /// <summary>
        /// makes sure the new times do not overlap with the startTimes of other periods
        /// </summary>
        private void MakePeriodsAdjacent()
        {
            // This query is lazy, so each later SkipWhile, Reverse or foreach re-enumerates
            // AllOrganizedPeriods in its stored order, and that order is the order periods are
            // laid out.
            IEnumerable<TimeTablePeriodViewModel> dayPeriods = OriginalTimeTablePeriodViewModel.AllOrganizedPeriods.Where(o =>
            o.PeriodDayNumber == OriginalTimeTablePeriodViewModel.PeriodDayNumber);

            // Leading free periods and recesses are skipped, so their times stay as they are and
            // packing starts at the first taught period.
            TimeTablePeriodViewModel? firstActivePeriod = dayPeriods.SkipWhile(p => p.PeriodType == PeriodType.FreePeriod
            || p.PeriodType == PeriodType.Recess).FirstOrDefault();

            // If every period of the day is free or recess, the whole day is packed from its first
            // period.
            if (firstActivePeriod == null)
                firstActivePeriod = dayPeriods.FirstOrDefault();

            // Enumerable.Reverse finds the last taught period the same way, with trailing free and
            // recess periods excluded from the packing.
            TimeTablePeriodViewModel? lastActivePeriod = dayPeriods.Reverse().SkipWhile(p => p.PeriodType == PeriodType.FreePeriod
            || p.PeriodType == PeriodType.Recess).FirstOrDefault();

            if (lastActivePeriod == null)
                lastActivePeriod = dayPeriods.LastOrDefault();


            // Packing is anchored to the first active period's current start time, so the day
            // never starts earlier or later than it did before.
            TimeSpan? nextPeriodStartTime = firstActivePeriod.StartTime;

            // Each period from the first active one starts where the previous one ended. Example:
            // A at 08:00 for 40, B for 40, a recess of 20 and C for 40 become A 08:00, B 08:40,
            // recess 09:20 and C 09:40. Recesses between active periods are shifted too.
            foreach (TimeTablePeriodViewModel p in dayPeriods.SkipWhile(p => p != firstActivePeriod))
            {
                p.StartTime = nextPeriodStartTime;
                nextPeriodStartTime = nextPeriodStartTime + TimeSpan.FromMinutes(p.Duration);
                // Stopping at the last active period leaves trailing free and recess periods at
                // their old start times.
                if (p == lastActivePeriod) break;

            }

        }
        /// <summary>
        /// alters both periods so that there is no overlap between new changes
        /// </summary>
        private void ProcessPeriodTimingImpactOnNeighbors()
        {
            //get all periods on the viewmodels day
            IEnumerable<TimeTablePeriodViewModel> dayPeriods = OriginalTimeTablePeriodViewModel.AllOrganizedPeriods.Where(o =>
            o.PeriodDayNumber == OriginalTimeTablePeriodViewModel.PeriodDayNumber);

            //select other periods that start inbetween the original view models start anmd end timings
            List<TimeTablePeriodViewModel> periodsInsideNewTimings = dayPeriods.Where(p => p.StartTime > StartTime
            && p.EndTime < EndTime).ToList();

            //select period that overlaps into the original view models start time
            TimeTablePeriodViewModel? potentialOverlapperFirstHalf = dayPeriods.Where(p => p.TimeTablePeriodId != OriginalTimeTablePeriodViewModel.TimeTablePeriodId)
                .Where(p => p.StartTime < StartTime && p.EndTime > StartTime && p.EndTime < EndTime).FirstOrDefault();

            //select period that overlaps out of the original view models end time
            TimeTablePeriodViewModel? potentialOverlapperSecondHALf = dayPeriods.Where(p => p.TimeTablePeriodId != OriginalTimeTablePeriodViewModel.TimeTablePeriodId).
                Where(p => p.StartTime < EndTime && (p.StartTime > StartTime && p.EndTime > EndTime)).FirstOrDefault();

            if (periodsInsideNewTimings.Count > 0 || potentialOverlapperSecondHALf != null || potentialOverlapperFirstHalf != null)
            {
                int potentialOverlapperDuration;
                TimeSpan? newPeriodStartTime;
                if (periodsInsideNewTimings.Count > 0)//if there are several periods inside the new timings, divide the original periods
                {                                      //time equally amongst them
                    potentialOverlapperDuration = Duration / periodsInsideNewTimings.Count;
                    newPeriodStartTime = StartTime;
                    foreach (TimeTablePeriodViewModel p in periodsInsideNewTimings)
                    {
                        CloneToTargetPeriod(p);

                        p.StartTime = newPeriodStartTime;
                        p.Duration = potentialOverlapperDuration;
                        newPeriodStartTime = newPeriodStartTime + TimeSpan.FromMinutes(potentialOverlapperDuration);
                    }
                }
                if (potentialOverlapperSecondHALf != null)//if part of another period recides into the new timings, then make that period shorter
                                                          //and move its startTime to the main period's end time
                {
                    TimeSpan potentialOverlapperNewDuration = (TimeSpan)(potentialOverlapperSecondHALf.EndTime - EndTime);
                    potentialOverlapperSecondHALf.StartTime = EndTime;
                    potentialOverlapperSecondHALf.Duration = potentialOverlapperNewDuration.Minutes;
                }
                if (potentialOverlapperFirstHalf != null)//if part of another period reaches into the new timings, then make that period shorter
                                                         //so that it ends at the main period's start time
                {
                    TimeSpan potentialOverlapperNewDuration = (TimeSpan)(StartTime - potentialOverlapperFirstHalf.StartTime);
                    potentialOverlapperFirstHalf.Duration = potentialOverlapperNewDuration.Minutes;
                }
            }
            else
            {
                CloneToTargetPeriod(OriginalTimeTablePeriodViewModel);
                OriginalTimeTablePeriodViewModel.StartTime = StartTime;
                OriginalTimeTablePeriodViewModel.Duration = Duration;
            }
            OriginalTimeTablePeriodViewModel.RaisePeriodUpdatedAlert();
        }
        /// <summary>
        /// copies all the teacher and subject info in this viewmodel into the target viewmodel
        /// </summary>
        /// <param name="period"></param>
        private void CloneToTargetPeriod(TimeTablePeriodViewModel period)
        {
            // Choosing the teacher entry named "Free Period" turns the slot into a non-teaching
            // period. TeacherId, SubjectId and the name fields of the target are left untouched in
            // that branch.
            if (SelectedTeacher.TeacherName == "Free Period")
            {
                // Only PeriodType is set here, chosen from the period's Number: a Number of 1000
                // gives Recess and any other Number gives FreePeriod.
                if (period.Number == 1000)
                    period.PeriodType = PeriodType.Recess;
                else
                    period.PeriodType = PeriodType.FreePeriod;
            }
            else
            {
                // A real teacher makes the period Normal. All five teacher and subject fields are
                // overwritten, with the subject fields becoming null when no subject is selected.
                period.TeacherId = SelectedTeacher.TeacherId;
                // SelectedSubject is null when the teacher has no subjects: the period then keeps
                // the teacher with no subject.
                period.SubjectId = SelectedSubject?.SubjectId;
                period.TeacherName = SelectedTeacher.TeacherName;
                period.SubjectName = SelectedSubject?.SubjectName;
                period.ShortSubjectName = SelectedSubject?.ShortSubjectName;
                period.PeriodType = PeriodType.Normal;
            }
        }

        /// <summary>
        /// Every setter in this class passes nameof explicitly, so the CallerMemberName default is
        /// not relied on.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        private void UpdateSubjects()
        {
            if (SelectedTeacher != null)
            {
                // The teacher's Subjects are copied into a new collection, so AvailableSubjects is
                // a separate instance from the teacher's own list.
                AvailableSubjects = new ObservableCollection<TimeTableSubjectViewModel>(SelectedTeacher.Subjects);
            }
            else
            {
                // Clearing the teacher leaves an empty list rather than null, so the Count check
                // below and any bindings keep working.
                AvailableSubjects = new ObservableCollection<TimeTableSubjectViewModel>();
            }
            if (AvailableSubjects.Count == 0)
            {
                SelectedSubject = null;
            }
            else
            {
                // The first subject is preselected, so a teacher with subjects always saves with
                // one unless the user picks another.
                SelectedSubject = AvailableSubjects[0];
            }

        }
    }
}
