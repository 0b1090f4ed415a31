/*
 * Gathers six nullable timetable settings from the page, and SubmitCommand turns them into a
 * TimeTableCreationDto posted to "TimeTables/CreateBlankStaticTimeTable". The command first runs
 * IsModelValid and stops with an alert if any value is still null. It then raises IsBusy, sends
 * the DTO with the main account's JWT token, shows the outcome and pops the page only on success.
 * Property setters raise PropertyChanged so the bound inputs and the busy indicator stay in step
 * with these values.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable;
using System.Windows.Input;
using TalvoTec.Custom.AccountTemplates;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TalvoTec.Custom.ViewModels.TimeTable
{
    public class TimeTableCreationViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Every input starts as null, so an entry the user never filled is caught by IsModelValid
        /// instead of reaching the DTO as zero.
        /// </summary>
        private int? gradeId;
        private int? numPeriodsPerDay;
        private double? periodDuration;
        private double? recessDuration;
        private int? lastPeriodBeforeRecess;
        private TimeSpan? dailyStartTime;
        private bool _IsBusy;

        public int? GradeId
        {
            get => gradeId;
            set
            {
                // Lifted nullable comparison decides when to notify: null to 5 raises
                // PropertyChanged, but 5 to 5 does not, which avoids redundant binding updates.
                if (gradeId != value)
                {
                    gradeId = value;
                    OnPropertyChanged();
                }
            }
        }

        public int? NumPeriodsPerDay
        {
            get => numPeriodsPerDay;
            set
            {
                if (numPeriodsPerDay != value)
                {
                    numPeriodsPerDay = value;
                    OnPropertyChanged();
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
                    OnPropertyChanged();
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
                    OnPropertyChanged();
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
                    OnPropertyChanged();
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
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Unlike the input properties, IsBusy notifies on every assignment, even when the value
        /// does not change.
        /// </summary>
        public bool IsBusy
        {
            get => _IsBusy;
            set
            {
                _IsBusy = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, which is why the setters call
        /// this with no argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ICommand SubmitCommand { get; set; }
        public TimeTableCreationViewModel()
        {
            // The can-execute delegate always returns true, so the button's enabled state never
            // reflects the inputs; validation happens inside the handler instead.
            SubmitCommand = new Command(async () =>
            {
                // Validation runs before IsBusy is set, so an invalid form returns with only an
                // alert and the busy indicator is never shown.
                if (!IsModelValid())
                {
                    await Shell.Current.DisplayAlert("Inputs Missing", "Please ensure that all inputs are valid", "Ok");
                    return;
                }
                IsBusy = true;
                // Each .Value cannot throw here because IsModelValid has just confirmed that all
                // six values are non-null.
                TimeTableCreationDto objtimeTableCreationDto = new TimeTableCreationDto()
                {
                    PeriodDuration = PeriodDuration.Value,
                    DailyStartTime = DailyStartTime.Value,
                    RecessDuration = RecessDuration.Value,
                    GradeId = GradeId.Value,
                    LastPeriodBeforeRecess = LastPeriodBeforeRecess.Value,
                    NumPeriodsPerDay = NumPeriodsPerDay.Value
                };

                // The request carries the JWT token of the main user account stored in
                // StaticReferences.DataBase.
                var res = await StaticReferences.HttpCommsObject.PostEntity<TimeTableCreationDto>(objtimeTableCreationDto,
                    "TimeTables/CreateBlankStaticTimeTable",
                    StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

                // On success the busy flag is cleared before the alert, and the page is popped
                // only after the alert is dismissed. On failure the page stays open with the same
                // inputs so the user can submit again.
                if(res.IsSuccessStatusCode)
                {
                    IsBusy = false;
                    await Shell.Current.DisplayAlert("Success", "TimeTable created successfully", "Ok");
                    await Shell.Current.Navigation.PopAsync();
                } 
                else
                {
                    await Shell.Current.DisplayAlert("System Error", "TimeTable could not be created.Please try again later", "Ok");
                    IsBusy = false;
                    return;
                }
                
            }, () => true);
        }
        /// <summary>
        /// ensures all data that must be entered are not null
        /// </summary>
        /// <returns></returns>
        private bool IsModelValid()
        {
            // Only nulls are rejected; there are no range checks, so zero or negative durations
            // and period counts pass.
            if (PeriodDuration != null && NumPeriodsPerDay != null && GradeId != null
                && DailyStartTime != null && LastPeriodBeforeRecess != null && RecessDuration != null)
                return true;
            else return false;
        }
    }
}
