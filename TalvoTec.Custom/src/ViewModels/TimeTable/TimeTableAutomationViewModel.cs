/*
 * Holds the settings for automatic timetable generation: a default five-day week of period
 * layouts, and per-grade subject requirements. The constructor builds the days first, because
 * assigning GradeGroups reads the day totals to prepare each grade. Each grade gets its own copy
 * of the week, a weekly period limit, a running tally and per-subject daily caps. Event handlers
 * keep those tallies and caps current as subjects change or as the subjects with LogicalSubjectId
 * 9 and 17 are merged and split. The validation methods pass the checks on to the day and grade
 * objects.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable.Automation;
using Newtonsoft.Json;


namespace TalvoTec.Custom.ViewModels.TimeTable;

public class TimeTableAutomationViewModel : INotifyPropertyChanged
{
    private ObservableCollection<DayItem> _DaysList;
    private List<TimeTableAutoGradeReqs> _GradeGroups;
    private string _TimeTableGroupName;
    /// <summary>
    /// Starting IsExpanded value for every generated day; PopulateDaysList sets it to false.
    /// </summary>
    private bool defaultExpandedValue;
    private Dictionary<string, Dictionary<int, int>> subjectMaxDailyPrefillDictionary = new();
    private Dictionary<string, Dictionary<int, int>> subjectWeeklyPrefillDictionary = new();
    private Dictionary<string, Dictionary<int, int>> gradesRecessSchedulePrefillDictionary = new();

    public ObservableCollection<DayItem> DaysList
    {
        get => _DaysList;
        set
        {
            _DaysList = value;
            OnPropertyChanged(nameof(DaysList));
        }
    }

    /// <summary>
    /// Builds a new list on each read, one settings object per day, in DaysList order.
    /// </summary>
    public List<TimeTableDayCreationInfoDto> TimeTableDayCreationInfos =>
        DaysList.Select(d => d.CreationSettingsViewModel).ToList();

    public List<TimeTableAutoGradeReqs> GradeGroups
    {
        get => _GradeGroups;
        // Grades are prepared before PropertyChanged fires, so bound views see finished data.
        // DaysList must already hold at least one day, because preparation takes its Max.
        set
        {
            _GradeGroups = value;
            PopulateGradeWiseRecessSchedule();
            OnPropertyChanged(nameof(GradeGroups));
        }
    }

    public List<string> GradeGroupLevels { get; set; }

    public string TimeTableGroupName
    {
        get => _TimeTableGroupName;
        set
        {
            _TimeTableGroupName = value;
            OnPropertyChanged(nameof(TimeTableGroupName));
        }
    }

    public ICommand ToggleCommand { get; }

    public int BranchId { get; set; }

    /// <summary>
    /// With the default week this is 7+7+7+7+5 = 33. It throws if any day's NumPeriodsPerDay has no
    /// value.
    /// </summary>
    public int TotalWeeklyPeriods => DaysList.Select(d => d.CreationSettingsViewModel.NumPeriodsPerDay.Value)
        .Sum();

    /// <summary>
    /// This is 7 for the default week. Enumerable.Max throws if DaysList is empty.
    /// </summary>
    public int MaxDailyPeriods => DaysList.Select(d => d.CreationSettingsViewModel.NumPeriodsPerDay.Value)
        .Max();

    public TimeTableAutomationViewModel(int branchId)
    {
        BranchId = branchId;
        PopulateDaysList();
        ToggleCommand = new Command<GroupItemDto>(ToggleSection);
    }

    /// <summary>
    /// Runs on every GradeGroups assignment and prepares each grade in place: handlers, a private
    /// schedule, subject links, daily caps, tally and limit.
    /// </summary>
    private void PopulateGradeWiseRecessSchedule()
    {
        var totalWeeklyPeriods = TotalWeeklyPeriods;
        var maxDailyPeriods = MaxDailyPeriods;
        foreach (var gradeGroup in GradeGroups)
        {
            gradeGroup.ComputerBioGroupedEvent += Grade_ComputerBioGroupedEvent;
            // A JSON serialize/deserialize round trip deep-copies each day. Edits to one grade's
            // schedule then touch neither DaysList nor any other grade.
            gradeGroup.DailySchedule = DaysList.Select(d => JsonConvert.DeserializeObject<DayItem>(JsonConvert.SerializeObject(d))).ToList();
            var subjectCount = gradeGroup.SubjectRequirements.Count;
            var actualDailyPeriods = gradeGroup.SubjectRequirements.Select(s => s.TargetWeeklyPeriods).Sum();
            // True only when the grade has both a LogicalSubjectId 9 subject and a
            // LogicalSubjectId 17 subject, since merging needs both.
            gradeGroup.IsCompAndBioGroupable =
                gradeGroup.SubjectRequirements.Where(s => s.LogicalSubjectId == 9)
                    .Any()
                && gradeGroup.SubjectRequirements.Where(s => s.LogicalSubjectId == 17)
                    .Any();

            foreach (var subjectReq in gradeGroup.SubjectRequirements)
            {
                // The back-reference lets the pair handler reach the grade from the subject alone.
                subjectReq.ParentGrade = gradeGroup;
                subjectReq.WeeklyPeriodCountChangedEvent += Subject_WeeklyPeriodCountChangedEvent;
                if (subjectReq.LogicalSubjectId == 9)
                {
                    subjectReq.ComputerAndBiologyPairValueChangedEvent += Subject_ComputerAndBiologyPairValueChangedEvent;
                }
                // The cap spreads the weekly target over five days and rounds up. For example, 7
                // weekly gives ceil(1.4) = 2, 5 gives 1 and 0 gives 0.
                subjectReq.MaxDailyPeriods = (int)Math.Ceiling(subjectReq.TargetWeeklyPeriods / 5d);
            }

            // The tally is the sum of weekly targets and is compared against WeeklyPeriodLimit.
            // For example, targets of 5, 4 and 3 give 12 against the default limit of 33.
            gradeGroup.WeeklyPeriodTally = gradeGroup.SubjectRequirements.Select(s => s.TargetWeeklyPeriods).Sum();
            gradeGroup.WeeklyPeriodLimit = totalWeeklyPeriods;
            gradeGroup.BranchId = this.BranchId;
        }

    }

    /// <summary>
    /// Keeps the parked LogicalSubjectId 17 subject's weekly target equal to that of the 9 subject.
    /// A later split then brings it back with a matching count. Nothing changes when the grade is
    /// not groupable or no 17 subject is parked.
    /// </summary>
    private void Subject_ComputerAndBiologyPairValueChangedEvent(object sender, EventArgs e)
    {
        var updatedSubject = sender as TimeTableAutoSubjectReqs;
        TimeTableAutoSubjectReqs companionSubject = null;
        var parentGrade = updatedSubject.ParentGrade;
        if ((parentGrade?.IsCompAndBioGroupable).Value && updatedSubject.LogicalSubjectId == 9)
        {
            companionSubject = parentGrade.BackupBiologySubjects.Where(s => s.LogicalSubjectId == 17).FirstOrDefault() as TimeTableAutoSubjectReqs;
            if (companionSubject != null)
            {
                companionSubject.TargetWeeklyPeriods = updatedSubject.TargetWeeklyPeriods;
            }
        }

    }

    /// <summary>
    /// Merges or splits the two subjects when the grade's GroupComputerAndBioTogether flag changes.
    /// </summary>
    private void Grade_ComputerBioGroupedEvent(object sender, EventArgs e)
    {
        var grade = sender as TimeTableAutoGradeReqs;
        var biologySubject = grade.SubjectRequirements
            .Where(s => s.LogicalSubjectId == 9).FirstOrDefault() as TimeTableAutoSubjectReqs;
        // Merge: the 9 subject takes the name "A/B" and the 17 subject copies its target. The 17
        // subject is then moved out of SubjectRequirements into BackupBiologySubjects. The pair is
        // counted once: with 4 and 3, the tally falls by 3.
        if (grade.GroupComputerAndBioTogether)
        {
            var computerSubject = grade.SubjectRequirements
                .Where(s => s.LogicalSubjectId == 17).FirstOrDefault() as TimeTableAutoSubjectReqs;
            if (biologySubject != null && computerSubject != null)
            {
                // Repeating the merge appends the name again, and the split below keeps only the
                // text before the first '/'.
                biologySubject.SubjectName += "/" + computerSubject.SubjectName;
                computerSubject.TargetWeeklyPeriods = biologySubject.TargetWeeklyPeriods;
                grade.BackupBiologySubjects.Add(computerSubject);
                grade.SubjectRequirements.Remove(computerSubject);
                grade.WeeklyPeriodTally = grade.SubjectRequirements.Select(s => s.TargetWeeklyPeriods).Sum();
            }
        }
        else
        {
            // Split: the parked 17 subject is looked up, the 9 subject's name is cut back, and the
            // 17 subject is re-added.
            var computerSubject = grade.BackupBiologySubjects
                .Where(s => s.LogicalSubjectId == 17).FirstOrDefault() as TimeTableAutoSubjectReqs;
            if (biologySubject != null && computerSubject != null)
            {
                biologySubject.SubjectName = biologySubject.SubjectName.Split('/')[0];
                // The Contains check prevents adding the 17 subject twice when a split runs
                // without a preceding merge.
                if (!grade.SubjectRequirements.Contains(computerSubject))
                {
                    grade.SubjectRequirements.Add(computerSubject);
                    grade.BackupBiologySubjects.Clear();
                    // Recomputing after the re-add brings the 17 subject's target back into the
                    // tally.
                    grade.WeeklyPeriodTally = grade.SubjectRequirements.Select(s => s.TargetWeeklyPeriods).Sum();
                }
            }
        }
    }

    /// <summary>
    /// The sender is a Tuple of grade and subject, not the subject itself. The cast yields null for
    /// any other sender.
    /// </summary>
    private void Subject_WeeklyPeriodCountChangedEvent(object sender, EventArgs e)
    {
        var tuple = sender as Tuple<TimeTableAutoGradeReqs, TimeTableAutoSubjectReqs>;
        var grade = tuple.Item1;
        var subject = tuple.Item2;
        // Both values are recomputed from the current targets, so the tally and cap match those in
        // PopulateGradeWiseRecessSchedule.
        grade.WeeklyPeriodTally = grade.SubjectRequirements.Select(s => s.TargetWeeklyPeriods).Sum();
        subject.MaxDailyPeriods = (int)Math.Ceiling(subject.TargetWeeklyPeriods / 5d);
    }

    /// <summary>
    /// Default week: Monday to Thursday have 7 periods of 40 minutes with a 20-minute recess after
    /// period 3. Friday has 5 periods with a 10-minute recess. Every day starts at 7:20.
    /// </summary>
    private void PopulateDaysList()
    {
        defaultExpandedValue = false;
        ObservableCollection<DayItem> tempDayList = new ObservableCollection<DayItem>
        {
            new DayItem
            {
                DayNumber = 1,
                HeaderName = "Monday",
                IsExpanded = defaultExpandedValue,
                CreationSettingsViewModel = new TimeTableDayCreationInfoDto
                {
                    NumPeriodsPerDay = 7,
                    PeriodDuration = 40,
                    RecessDuration = 20,
                    LastPeriodBeforeRecess = 3,
                    DailyStartTime = new TimeSpan(7, 20, 0)
                },
            },
            new DayItem
            {
                DayNumber = 2,
                HeaderName = "Tuesday",
                IsExpanded = defaultExpandedValue,
                CreationSettingsViewModel = new TimeTableDayCreationInfoDto
                {
                    NumPeriodsPerDay = 7,
                    PeriodDuration = 40,
                    RecessDuration = 20,
                    LastPeriodBeforeRecess = 3,
                    DailyStartTime = new TimeSpan(7, 20, 0)
                },
            },
            new DayItem
            {
                DayNumber = 3,
                HeaderName = "Wednesday",
                IsExpanded = defaultExpandedValue,
                CreationSettingsViewModel = new TimeTableDayCreationInfoDto
                {
                    NumPeriodsPerDay = 7,
                    PeriodDuration = 40,
                    RecessDuration = 20,
                    LastPeriodBeforeRecess = 3,
                    DailyStartTime = new TimeSpan(7, 20, 0)
                },
            },
            new DayItem
            {
                DayNumber = 4,
                HeaderName = "Thursday",
                IsExpanded = defaultExpandedValue,
                CreationSettingsViewModel = new TimeTableDayCreationInfoDto
                {
                    NumPeriodsPerDay = 7,
                    PeriodDuration = 40,
                    RecessDuration = 20,
                    LastPeriodBeforeRecess = 3,
                    DailyStartTime = new TimeSpan(7, 20, 0)
                },
            },
            new DayItem
            {
                DayNumber = 5,
                HeaderName = "Friday",
                IsExpanded = defaultExpandedValue,
                CreationSettingsViewModel = new TimeTableDayCreationInfoDto
                {
                    NumPeriodsPerDay = 5,
                    PeriodDuration = 40,
                    RecessDuration = 10,
                    LastPeriodBeforeRecess = 3,
                    DailyStartTime = new TimeSpan(7, 20, 0)
                },
            }
        };

        // Assigning through the property raises PropertyChanged for DaysList.
        DaysList = tempDayList;
    }

    public bool IsDayListCorrect()
    {
        // True only if every day's settings pass IsDayModelValid; an empty list also yields true.
        var result = TimeTableDayCreationInfos.All(d => d.IsDayModelValid());

        return result;
    }
    public bool IsGradeListCorrect()
    {
        // Same rule for grades: every grade must pass IsGradeModelValid, and an empty list counts
        // as correct.
        return GradeGroups.All(g => g.IsGradeModelValid());
    }

    /// <summary>
    /// Target of ToggleCommand; it flips the given header's IsExpanded to show or hide its section.
    /// </summary>
    private void ToggleSection(GroupItemDto header)
    {
        header.IsExpanded = !header.IsExpanded;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills the name when it is omitted; the setters here pass it explicitly with
    /// nameof.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
