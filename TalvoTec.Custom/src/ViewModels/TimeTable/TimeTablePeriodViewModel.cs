/*
 * Models one timetable period for data binding and handles a tap on it. Each property raises
 * PropertyChanged, most of them only when the value actually changes, and EndTime is derived from
 * StartTime and Duration. For an admin role outside the teacher timetable view, a tap fetches the
 * teacher and subject options for this period from the server. It maps them into
 * TimeTableTeacherViewModel and TimeTableSubjectViewModel lists and opens an edit page whose view
 * model keeps a reference back to this period. RaisePeriodUpdatedAlert lets holders of that
 * reference signal listeners of PeriodUpdated.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable;
using ModelsSharedProject.DataModels.DTOs;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace TalvoTec.Custom.ViewModels.TimeTable;

public class TimeTablePeriodViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Backing fields; most setters compare against them before notifying, so assigning the same
    /// value raises nothing.
    /// </summary>
    int timeTablePeriodId;
    int? teacherId;
    string teacherName;
    int? subjectId;
    string subjectName;
    string shortSubjectName;
    int duration;
    TimeSpan? startTime;
    PeriodType? periodType;
    int? periodDayNumber;
    int? number;
    bool _IsBusy;
    TimeTableView? _TimeTableView;

    /// <summary>
    /// Raised only through RaisePeriodUpdatedAlert, with this period as sender and null event args.
    /// </summary>
    public event EventHandler PeriodUpdated;

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// CallerMemberName supplies the name when it is omitted, though every setter here passes it
    /// explicitly.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public List<TimeTablePeriodViewModel> AllOrganizedPeriods{ get; set; }

    public ICommand PeriodTappedCommand { get; set; }
    public int TimeTablePeriodId
	{
        get => timeTablePeriodId;
		set
		{
			if (timeTablePeriodId != value)
			{
				timeTablePeriodId = value;
				OnPropertyChanged(nameof(TimeTablePeriodId));
			}
		}
    }


    public int? TeacherId
    {
        get => teacherId;
        set
        {
            if (teacherId != value)
            {
                teacherId = value;
                OnPropertyChanged(nameof(TeacherId));
            }
        }
    }

    public string TeacherName { get => teacherName;
        set { 
                if(teacherName != value)
                {
                    teacherName = value;
                    OnPropertyChanged(nameof(TeacherName));
                } 
            } 
    }

    public int? SubjectId
    {
        get => subjectId;
        set
        {
            if (subjectId != value)
            {
                subjectId = value;
                OnPropertyChanged(nameof(SubjectId));
            }
        }
    }

    public string SubjectName
    {
        get => subjectName; set
        {
            if (subjectName != value)
            {
                subjectName = value;
                OnPropertyChanged(nameof(SubjectName));
            }
        }
    }

    public string ShortSubjectName
    {
        get => shortSubjectName; set
        {
            if (shortSubjectName != value)
            {
                shortSubjectName = value;
                OnPropertyChanged(nameof(ShortSubjectName));
            }
        }
    }


    public int Duration { get => duration; set
        {
            if(duration != value)
            {
                duration = value;
                OnPropertyChanged(nameof(Duration));
            }
        } }

    public TimeSpan? StartTime { get => startTime; set 
        {
            if (startTime != value)
            {
                startTime = value;
                OnPropertyChanged(nameof(StartTime));
            }
        } }
	/// <summary>
	/// Null when StartTime is null; otherwise, for example, a 08:00 start with a 40-minute Duration
	/// gives 08:40.
	/// </summary>
	public TimeSpan? EndTime => StartTime + TimeSpan.FromMinutes(Duration);


    public PeriodType? PeriodType { get => periodType;  set {
            if (periodType != value)
            {
                periodType = value;
                OnPropertyChanged(nameof(PeriodType));
            }
        } }

    public int? PeriodDayNumber { get => periodDayNumber; set
        {
            if (periodDayNumber != value)
            {
				periodDayNumber = value;
				OnPropertyChanged(nameof(PeriodDayNumber));
			}
        } }

    public int? Number { get => number; set
        {
            if (number != value)
            {
				number = value;
				OnPropertyChanged(nameof(Number));
			}
        } }


    /// <summary>
    /// Unlike the properties above, IsBusy and TimeTableView notify on every assignment, even when
    /// the value is unchanged.
    /// </summary>
    public bool IsBusy
    {
        get { return _IsBusy; }
        set 
        {
            _IsBusy = value;
            OnPropertyChanged(nameof(IsBusy));
        }
    }

    public TimeTableView? TimeTableView 
    {
        get { return _TimeTableView; }
        set 
        {
            _TimeTableView = value;
            OnPropertyChanged(nameof(TimeTableView));
        }
    }

    public TimeTablePeriodViewModel()
    {
		PeriodTappedCommand = new Command(async () =>
		{
			// A tap from a non-admin role gets no response.
			if(!AccountTemplates.StaticReferences.IsCurrentRoleAnAdminRole)
			{ return; }

			// Periods shown in the teacher timetable view also ignore taps; editing starts only
			// from other views.
			if (TimeTableView == ModelsSharedProject.DataModels.Custom.Enums.TimeTableView.TeacherTimetable)
			{
				return;
			}


			IsBusy = true;
			
				// The request path joins the period id and the current view's name, and the main
				// account's JWT token is sent with it.
				GenericEntityDto<TimeTablePeriodEditDto> result = await AccountTemplates.StaticReferences.HttpCommsObject.GetEntity<TimeTablePeriodEditDto>("TimeTables/GetTeacherAndSubjectOptionsPeriod/" + TimeTablePeriodId + "/" + TimeTableView.ToString(), AccountTemplates.StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

				// When the server returns no object, no page opens and only IsBusy is cleared.
				if (result.Object != null)
				{
					// Duration and StartTime are copied as values, while
					// OriginalTimeTablePeriodViewModel holds this instance itself, which gives the
					// edit view model a route back to this period.
					var tvm = new TimeTablePeriodEditViewModel
					{
						Duration = Duration,
						StartTime = StartTime,
						OriginalTimeTablePeriodViewModel = this,
						TeacherDtos = new ObservableCollection<TimeTableTeacherViewModel>(result.Object.TeacherDtos.Select(t => new TimeTableTeacherViewModel
						{
							TeacherId = t.TeacherId,
							TeacherName = t.TeacherName,
							Subjects = new ObservableCollection<TimeTableSubjectViewModel>(t.Subjects.Select(s => new TimeTableSubjectViewModel
							{
								SubjectId = s.SubjectId,
								SubjectName = s.SubjectName,
								ShortSubjectName = s.ShortSubjectName
							}).ToList())
						}))
					};

					// Pushed as a normal navigation page, not modally.
					await Shell.Current.Navigation.PushAsync(new Pages.SubPages.TimeTable.TimeTablePeriodEditPage(tvm));
				}

			IsBusy = false;

		}, () => { return true; });
	}


    /// <summary>
    /// Does nothing when no handler is subscribed.
    /// </summary>
    public void RaisePeriodUpdatedAlert()
    {
        if (PeriodUpdated != null)
            PeriodUpdated(this, null);
    }



}


/// <summary>
/// Change-notifying holder for one subject option; the tap handler creates one for each subject
/// listed under a teacher.
/// </summary>
public class TimeTableSubjectViewModel : INotifyPropertyChanged
{
	int subjectId;
	string subjectName;
	string shortSubjectName;
	
	public int SubjectId
	{
		get => subjectId;
		set
		{
			if (subjectId != value)
			{
				subjectId = value;
				OnPropertyChanged(nameof(SubjectId));
			}
		}
	}
	public string SubjectName
	{
		get => subjectName;
		set
		{
			if (subjectName != value)
			{
				subjectName = value;
				OnPropertyChanged(nameof(SubjectName));
			}
		}
	}
	public string ShortSubjectName
	{
		get => shortSubjectName;
		set
		{
			if (shortSubjectName != value)
			{
				shortSubjectName = value;
				OnPropertyChanged(nameof(ShortSubjectName));
			}
		}
	}

	public event PropertyChangedEventHandler PropertyChanged;
	protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

}

/// <summary>
/// Change-notifying holder for one teacher option and the subjects listed under that teacher in the
/// server response.
/// </summary>
public class TimeTableTeacherViewModel : INotifyPropertyChanged
{
	int teacherId;
	string teacherName;
	ObservableCollection<TimeTableSubjectViewModel> subjects;


	public int TeacherId
	{
		get => teacherId;
		set
		{
			if (teacherId != value)
			{
				teacherId = value;
				OnPropertyChanged(nameof(TeacherId));
			}
		}
	}

	public string TeacherName
	{
		get => teacherName;
		set
		{
			if (teacherName != value)
			{
				teacherName = value;
				OnPropertyChanged(nameof(TeacherName));
			}
		}
	}

	public ObservableCollection<TimeTableSubjectViewModel> Subjects
	{
		get => subjects;
		set
		{
			// Compares by reference, so assigning the same collection raises nothing even if its
			// contents have changed.
			if (subjects != value)
			{
				subjects = value;
				OnPropertyChanged(nameof(Subjects));
			}
		}
	}

	public event PropertyChangedEventHandler PropertyChanged;

	protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
