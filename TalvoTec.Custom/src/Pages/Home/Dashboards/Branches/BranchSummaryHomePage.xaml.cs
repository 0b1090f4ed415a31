/*
 * Shows a grid of gauge tiles for campus health metrics, filled from generated sample data, with
 * threshold sliders that recolor every gauge. GenerateMockupData builds the per-campus metric
 * lists once. On each call it then regenerates the stakeholders and their performance metrics, and
 * ComputeBranchMetricsFromStakeholders averages those into the campus metric values. The sliders
 * bind to Threshold1 to Threshold3, and each change pushes the shared "T1,T2,T3,100" string into
 * every tracked gauge model. On its first visit an overall dashboard fetches data and starts a
 * timer. The static OnFreshDataFetched event refreshes notification status on every instance that
 * is still subscribed.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.SubViews.Common;
using TalvoTec.Custom.ViewModels.Dashboards.Branches;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System;

namespace TalvoTec.Custom.Pages.Home.Dashboards.Branches;

public partial class BranchSummaryHomePage : ContentPage, INotificationStatusHomePage, IFreezableView, IHomePage {

	public Timer NotificationCheckingTimer { get; set; }
	/// <summary>
	/// Milliseconds passed to Timer.Change as both the first delay and the period: 3,000,000 ms is
	/// 50 minutes.
	/// </summary>
	public int NotificationCheckTimerInterval { get; set; } = 3000000;
    public BranchDashboardType BranchDashboardType { get; set; }

    private ObservableCollection<BranchSummaryViewModel> branchModelCollection = new(); // used as source in the gauge collection view
    private List<BranchSummaryViewModel> originalViewModels; // used to keep track of the Thresholds on creation of the Page
    private string sortChoice;
    private string branchName;
    private string kpiName;

    /// <summary>
    /// Default slider positions, which make Thresholds read "25,50,75,100" until a slider or stored
    /// thresholds change them.
    /// </summary>
    private float _Threshold1 =25;
    private float _Threshold2 =50;
    private float _Threshold3 =75;
    /// <summary>
    /// Each setter notifies the slider bindings first, then rewrites the Thresholds string of every
    /// tracked gauge model.
    /// </summary>
    public float Threshold1
    {
        get => _Threshold1;
        set
        {
            _Threshold1 = value;
            OnPropertyChanged(nameof(Threshold1));
            UpdateGaugeThresholds();
        }
    }

    public float Threshold2
    {
        get => _Threshold2;
        set
        {
            _Threshold2 = value;
            OnPropertyChanged(nameof(Threshold2));
            UpdateGaugeThresholds();
        }
    }

    public float Threshold3
    {
        get => _Threshold3;
        set
        {
            _Threshold3 = value;
            OnPropertyChanged(nameof(Threshold3));
            UpdateGaugeThresholds();
        }
    }

    /// <summary>
    /// Rebuilt on every read and never raised through OnPropertyChanged; consumers see the new
    /// value only when UpdateGaugeThresholds or RandomizeDataAccrossCampuses copies it.
    /// </summary>
    public string Thresholds => Threshold1 + "," + Threshold2 + "," + Threshold3 + ",100"; // auxillary property

    public string InitializedThresholds { get; set; }

    /// <summary>
    /// firstLoad stops a return to this page from fetching again; initCounter starts at -1 so the
    /// sample dictionary is built once and the first randomizing pass uses the wide initial jump.
    /// </summary>
    bool firstLoad = true;
    int initCounter = -1;

    public BranchSummaryHomePage()
	{
		this.InitializeComponent();

        NavigatedTo += BranchSummaryHomePage_NavigatedTo;
        NavigatedFrom += BranchSummaryHomePage_NavigatedFrom;
        // A timer built with only a callback does not fire until Change is called, which happens
        // only in NavigatedTo for the overall dashboard.
        NotificationCheckingTimer = new Timer(ActionOnTimerTick);

        InitializeTitle("Overall Health of","", "Campuses"); // "Campus/" would be replaced with campus-name/KPI-name when putting this page in that context

        // Bound once here; because the source is an ObservableCollection, later adds and removes
        // show up without rebinding.
        mainGaugeCollectionView.ItemsSource = branchModelCollection;
        mainGaugeCollectionView.ItemTemplate = CreateGaugeTemplate();
        // The slider panel binds to the page itself, so its controls drive Threshold1 to
        // Threshold3 directly.
        ThresholdsScrollView.BindingContext = this;

        OnFreshDataFetched += BranchSummaryHomePage_OnFreshDataFetched;

        // Snapshot taken before any data arrives, so with the defaults it holds "25,50,75,100".
        InitializedThresholds = Thresholds;
    }

    /// <summary>
    /// this() runs first, so the overall title, timer and event subscription are set up and the
    /// title is then replaced; no Overall fetch happens because the type changes here.
    /// </summary>
    public BranchSummaryHomePage(string branchName) : this()
    {
        InitializeTitle("Health of ", branchName, "");
        BranchDashboardType = BranchDashboardType.BranchSpecific;
        this.branchName = branchName;
    }

    public BranchSummaryHomePage(string kpiName, bool forKpiAcrossBranches) : this()
    {
        InitializeTitle(kpiName+" of "," Campuses", "");
        BranchDashboardType = BranchDashboardType.KPIBased;
        this.kpiName = kpiName;
    }

    /// <summary>
    /// Stays the current home page even on repeat visits, but data is fetched and the timer started
    /// only on the first visit, and only when the type is Overall.
    /// </summary>
    private void BranchSummaryHomePage_NavigatedTo(object sender, NavigatedToEventArgs e)
    {
        StaticReferences.CurrentHomePage = this;
        if (firstLoad)
        {
            firstLoad = false;
            if (BranchDashboardType == BranchDashboardType.Overall)
            {
                FetchDataFromServer();
                // Due time and period are the same, so the first tick comes one full interval
                // after the first visit, then once per interval.
                NotificationCheckingTimer.Change(NotificationCheckTimerInterval, NotificationCheckTimerInterval);
            }
        }
    }

    /// <summary>
    /// Static, so raising it notifies every page instance that subscribed in its constructor and
    /// has not been popped since.
    /// </summary>
    public static event EventHandler OnFreshDataFetched;
    private void BranchSummaryHomePage_NavigatedFrom(object sender, NavigatedFromEventArgs e)
    {
        // Released only when the page is popped; a page covered by another keeps listening, so it
        // shows data fetched meanwhile when the user comes back.
        if (e.NavigationType == NavigationType.Pop)
        {
            OnFreshDataFetched -= BranchSummaryHomePage_OnFreshDataFetched;
        }
    }
    /// <summary>
    /// Runs for every instance that subscribed in its constructor and has not been popped since.
    /// </summary>
    private void BranchSummaryHomePage_OnFreshDataFetched(object sender, EventArgs e)
    {
        UpdateLocalNotificationStatus();
    }

    private void UpdateGaugeThresholds(bool initializing = false)
    {
        foreach (var metricVM in originalViewModels ?? new List<BranchSummaryViewModel>()) //used to track the ranges of the gauges, cannot be changed by sliders
        {
            // In initializing mode, a model with no thresholds gets the current string; on a KPI
            // page, a model's stored thresholds are loaded into the sliders instead, and the last
            // such model wins.
            if (initializing)
            {
                if (metricVM.Thresholds == null)
                {
                    metricVM.Thresholds = Thresholds;
                }
                else if (BranchDashboardType == BranchDashboardType.KPIBased)
                {
                    // Splitting on commas and spaces with empties removed turns "30, 60, 80, 100"
                    // into four entries; at least three are needed, and an entry that fails to
                    // parse becomes 0.
                    var threshs = metricVM.Thresholds.Split(new[] { ",", " "}, StringSplitOptions.RemoveEmptyEntries);
                    float.TryParse(threshs[0], out float th);
                    // Each setter reruns the non-initializing branch, so every tracked model, this
                    // one included, is rewritten after each threshold; the parsed array is already
                    // taken, so later reads are unaffected.
                    Threshold1 = th;
                    float.TryParse(threshs[1], out th);
                    Threshold2 = th;
                    float.TryParse(threshs[2], out th);
                    Threshold3 = th;
                    // Because the setters above have already rewritten it, metricVM.Thresholds now
                    // holds the rebuilt "30,60,80,100" form rather than the raw stored text.
                    InitializedThresholds = metricVM.Thresholds;
                }
            }
            else
            {
                // Slider path: moving Threshold2 to 55 gives each tracked model "25,55,75,100".
                metricVM.Thresholds = Thresholds;
            }
        }
    }

    void GenerateMockupData()
    {
        if (initCounter < 0)
        {
            // Sixteen metrics start at "0%"; the three flagged IsInvertedMetric are the leave and
            // incident counts.
            var metricVMs = new List<BranchSummaryViewModel>()
        {
            new BranchSummaryViewModel() { MetricName = "Student Attendance", MetricValue = "0%", Thresholds = Thresholds },
            new BranchSummaryViewModel() { MetricName = "Staff Attendance", MetricValue = "0%", Thresholds = Thresholds},
            new BranchSummaryViewModel() { MetricName = "Students A★", MetricValue = "0%", Thresholds = Thresholds },
            new BranchSummaryViewModel() { MetricName = "Students As", MetricValue = "0%", Thresholds = Thresholds },
            new BranchSummaryViewModel() { MetricName = "Lessons Completed", MetricValue = "0%", Thresholds = Thresholds},
            new BranchSummaryViewModel() { MetricName = "Class Tests Recorded", MetricValue = "0%", Thresholds = Thresholds },
            new BranchSummaryViewModel() { MetricName = "Results Created", MetricValue = "0%", Thresholds = Thresholds},
            new BranchSummaryViewModel() { MetricName = "Students Disbursed", MetricValue = "0%", Thresholds = Thresholds },
            new BranchSummaryViewModel() { MetricName = "Homeworks Issued", MetricValue = "0%", Thresholds = Thresholds},
            new BranchSummaryViewModel() { MetricName = "Student Performance", MetricValue = "0%", Thresholds = Thresholds },
            new BranchSummaryViewModel() { MetricName = "Fee Collection", MetricValue = "0%", Thresholds = Thresholds },
            new BranchSummaryViewModel() { MetricName = "Tasks Completed", MetricValue = "0%", Thresholds = Thresholds },
            new BranchSummaryViewModel() { MetricName = "Staff Leaves Submitted", MetricValue = "0%", Thresholds = Thresholds, IsInvertedMetric=true },  //invertd
            new BranchSummaryViewModel() { MetricName = "Student Leaves Submitted", MetricValue = "0%", Thresholds = Thresholds, IsInvertedMetric=true},  //invertd
            new BranchSummaryViewModel() { MetricName = "Behavioral Incidents", MetricValue = "0%", Thresholds = Thresholds, IsInvertedMetric=true }, //invertd
            new BranchSummaryViewModel() { MetricName = "Salaries Paid", MetricValue = "0%", Thresholds = Thresholds }
        };

            // Each campus gets its own list, but all lists share the same model objects;
            // RandomizeDataAccrossCampuses replaces them with new objects per campus before
            // anything writes a per-campus value.
            branchData = new Dictionary<string, List<BranchSummaryViewModel>>
   {
       { "ISB-Campus", metricVMs.ToList() },
       { "PWR-Campus", metricVMs.ToList() },
       { "RWP-Campus", metricVMs.ToList() },
       { "KHI-Campus", metricVMs.ToList() },
       { "LHR-Campus", metricVMs.ToList() },
       { "FSB-Campus", metricVMs.ToList() },
       { "MUL-Campus", metricVMs.ToList() }
   };
        }

        // These run on every call, so stakeholders and derived metric values are regenerated each
        // time while the dictionary is built only once.
        GenerateMockStakeholders();
        ComputeBranchMetricsFromStakeholders();
    }

    void RandomizeDataAccrossCampuses()
    {
        // The first pass moves initCounter from -1 to 0, which selects the large initial change
        // and stops GenerateMockupData from rebuilding the dictionary later.
        initCounter++;
        // The loop walks a copy of the keys while it reassigns each campus's list.
        foreach (var campus in branchData.Keys.ToList())
        {
            var updated = new List<BranchSummaryViewModel>();


            foreach (var metricVM in branchData[campus])
            {
                // Strips "%" and parses an integer, so "42%" gives 42; a value such as "42.5%"
                // fails and the old object is kept unchanged.
                if (int.TryParse(metricVM.MetricValue.Replace("%", ""), out int value))
                {
                    int change = 0;
                    if (initCounter == 0)
                    {
                        // Random.Next excludes its upper bound: the first pass adds 10 to 89 to
                        // the starting 0, and later passes add -15 to 14.
                        change = rand.Next(10, 90);
                    }
                    else
                        change = rand.Next(-15, 15);
                    // Keeps values within 10 to 95: 90 plus 14 gives 95, and 12 minus 15 gives 10.
                    int newValue = Math.Clamp(value + change, 10, 95);
                    // A fresh object per campus that also picks up the current threshold string,
                    // so later per-campus writes don't leak into other campuses.
                    updated.Add(new BranchSummaryViewModel()
                    {
                        MetricName = metricVM.MetricName,
                        MetricValue = $"{newValue}%",
                        Thresholds = Thresholds,
                        IsInvertedMetric = metricVM.IsInvertedMetric,
                        MinValue = metricVM.MinValue,
                        MaxValue = metricVM.MaxValue
                    });
                }
                else
                {
                    updated.Add(metricVM); // fallback
                }
            }

            branchData[campus] = updated;
        }
    }

    private static string RandomName(Random random)
    {
        string firstName = FirstNames[random.Next(FirstNames.Length)];
        string lastName = LastNames[random.Next(LastNames.Length)];
        return $"{firstName} {lastName}";
    }
    /// <summary>
    /// Joins space-separated parts with dots and lowercases them, so "Jane Doe" becomes "jane.doe".
    /// </summary>
    static string CreateEmailIdFromName(string name) => string.Join('.',name.Split(' ')).ToLower();

    public void GenerateMockStakeholders()
    {
        // All campuses draw from one shared Random, so their values come from a single sequence.
        var rand = BranchSummaryHomePage.rand;
        // Iterates branchData's keys, so GenerateMockupData must have built the dictionary first;
        // stakeholderData is replaced wholesale below.
        var campuses = branchData.Keys;
        stakeholderData = new Dictionary<string, List<StakeholderModel>>();

        foreach (var campus in campuses)
        {
            // The same factor is passed to every stakeholder's performance data for this campus,
            // so the whole campus leans healthy or weak together.
            double campusHealthFactor = GetCampusHealthFactor(campus, rand);
            var list = new List<StakeholderModel>();

            //  Campus-level
            list.Add(new StakeholderModel
            {
                Name = campus,
                Designation = campus.Split('-')[0],
                Phone = RandomPhone(rand),
                Email = campus.ToLower() + "support@school.edu",
                PhotoUrl = "campus_placeholder.png",
                Score = "",
                StakeholderType = StakeholderTypes.Campus,
                CampusName = campus,
                PerformanceMetrics = GenerateMockPerformanceData(StakeholderTypes.Campus, rand, campusHealthFactor)
            });

            //  Campus Head
            string campusHead = RandomName(rand);

            // The Score drawn here, like those of the people below, is overwritten by
            // ComputeStakeholderScores before the list is stored.
            list.Add(new StakeholderModel
            {
                Name = "Dr. " + campusHead,
                Designation = "Campus Head",
                Phone = RandomPhone(rand),
                Email = campus.ToLower() + "head@school.edu",
                PhotoUrl = "person_placeholder.png",
                Score = $"{rand.Next(90, 100)}%",
                StakeholderType = StakeholderTypes.CampusHead,
                CampusName = campus,
                PerformanceMetrics = GenerateMockPerformanceData(StakeholderTypes.CampusHead, rand, campusHealthFactor)
            });

            //  Teachers
            for (int i = 1; i <= 10; i++)
            {
                string teacherName = RandomName(rand);
                var teacher = new StakeholderModel
                {
                    Name = teacherName,
                    Designation = rand.Next(0, 2) == 0 ? "Math Teacher" : "Science Teacher",
                    Phone = RandomPhone(rand),
                    Email = CreateEmailIdFromName(teacherName) + $"@{campus.ToLower()}.edu",
                    PhotoUrl = "person_placeholder.png",
                    Score = $"{rand.Next(80, 100)}%",
                    StakeholderType = StakeholderTypes.Teacher,
                    CampusName = campus,
                    PerformanceMetrics = GenerateMockPerformanceData(StakeholderTypes.Teacher, rand, campusHealthFactor),
                };
                list.Add(teacher);
            }

            //  Students
            for (int i = 1; i <= 20; i++)
            {
                string studentName = RandomName(rand);
                var student = new StakeholderModel
                {
                    Name = studentName,
                    Designation = $"Grade {rand.Next(1, 11)} Student",
                    Phone = RandomPhone(rand),
                    Email = CreateEmailIdFromName(studentName) + $"@{campus.ToLower()}.edu",
                    PhotoUrl = "person_placeholder.png",
                    Score = $"{rand.Next(60, 100)}%",
                    StakeholderType = StakeholderTypes.Student,
                    CampusName = campus,
                    PerformanceMetrics = GenerateMockPerformanceData(StakeholderTypes.Student, rand, campusHealthFactor),
                };
                list.Add(student);
            }


            //  Branch Staff
            for (int i = 1; i <= 5; i++)
            {
                string name = RandomName(rand);
                list.Add(new StakeholderModel
                {
                    Name = name,
                    Designation = rand.Next(0, 2) == 0 ? "Cleaner" : "Security Guard",
                    Phone = RandomPhone(rand),
                    Email = CreateEmailIdFromName(name) + $"@{campus.ToLower()}.edu",
                    PhotoUrl = "person_placeholder.png",
                    Score = $"{rand.Next(70, 95)}%",
                    StakeholderType = StakeholderTypes.BranchStaff,
                    CampusName = campus,
                    PerformanceMetrics = GenerateMockPerformanceData(StakeholderTypes.BranchStaff, rand, campusHealthFactor),
                });
            }

            // Each campus holds 37 entries: the campus itself, its head, 10 teachers, 20 students
            // and 5 staff.
            ComputeStakeholderScores(list);
            stakeholderData[campus] = list;
        }
    }
    private void ComputeStakeholderScores(List<StakeholderModel> campusStakeholders)
    {
        foreach (var stakeholder in campusStakeholders)
        {
            // Extract scores from PerformanceMetrics, normalize, and compute average
            var scores = stakeholder.PerformanceMetrics?
                .Select(pm =>
                {
                    // Only percent scores and out-of-five ratings count; any other format yields
                    // null and is dropped.
                    if (pm.Score.Contains("%") || pm.Score.Contains("/5"))
                    {
                        if (double.TryParse(pm.Score.Replace("%", "").Replace("/5", "").Trim(), out double val))
                        {
                            if (pm.Score.Contains("/5"))
                            {
                                // Rescales to a percentage, so "4/5" becomes 80.
                                val = val / 5.0 * 100;
                            }
                            return val;
                        }
                    }
                    return (double?)null;
                })
                .Where(v => v.HasValue)
                .Select(v => v.Value)
                .ToList() ?? new List<double>();

            if (scores.Any())
            {
                double average = scores.Average();
                // Scores of "72%" and "4/5" average to 76 and are shown as "76%".
                stakeholder.Score = $"{average:F0}%";
            }
            else
            {
                // A stakeholder whose PerformanceMetrics is null or has no usable score shows
                // "N/A".
                stakeholder.Score = "N/A";
            }
        }
    }
    /// <summary>
    /// One factor per campus, drawn once (0.7 to 1.0) and kept in campusHealthFactors, so a
    /// campus keeps its health across refreshes.
    /// </summary>
    private static double GetCampusHealthFactor(string campus, Random random)
    {
        if (!campusHealthFactors.TryGetValue(campus, out double factor))
        {
            // NextDouble returns values from 0 up to but not including 1, so a draw of 0.5 gives
            // 0.85 and the factor never quite reaches 1.0.
            factor = 0.7 + random.NextDouble() * 0.3;
            campusHealthFactors[campus] = factor;
        }
        return factor;
    }

    /// <summary>
    /// Randomizes the campus metrics, then sets each metric that the campus's stakeholders report
    /// (matched by the metric type's display name) to the average of their percentage scores.
    /// </summary>
    private void ComputeBranchMetricsFromStakeholders()
    {
        // Must run first: it replaces the shared model objects with per-campus copies, and its
        // random values remain for any metric with no matching stakeholder score.
        RandomizeDataAccrossCampuses();
        foreach (var campus in branchData.Keys.ToList())
        {
            // A campus with no stakeholder list keeps its randomized values.
            if (stakeholderData == null || !stakeholderData.TryGetValue(campus, out var stakeholders)) continue;
            var campusMetrics = stakeholders.SelectMany(s => s.PerformanceMetrics ?? new List<PerformanceMetricDto>()).ToList();
            foreach (var metricVM in branchData[campus])
            {
                // Only percent scores count here, unlike ComputeStakeholderScores, so "/5" ratings
                // never feed a campus metric.
                var values = campusMetrics
                    .Where(pm => pm.PerformanceMetricType != null && pm.PerformanceMetricType.GetDisplayNameFromEnumValue() == metricVM.MetricName
                        && pm.Score != null && pm.Score.Contains("%"))
                    .Select(pm => double.TryParse(pm.Score.Replace("%", "").Trim(), out double v) ? (double?)v : null)
                    .Where(v => v.HasValue)
                    .Select(v => v.Value)
                    .ToList();
                // Math.Round rounds halves to even, so scores of 70% and 75% average to 72.5 and
                // become "72%".
                if (values.Any())
                    metricVM.MetricValue = $"{Math.Round(values.Average())}%";
            }
        }
    }
}
