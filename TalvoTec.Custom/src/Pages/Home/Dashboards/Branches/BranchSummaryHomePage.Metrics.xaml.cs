/*
 * Builds randomized dashboard metrics for each stakeholder type and reduces the per-branch metric
 * lists in branchData into the list the page binds, originalViewModels. Which reduction runs
 * depends on BranchDashboardType: one branch's list as is, one named KPI pulled from every branch,
 * or an average of each branch's percentage metrics that is also written back to that branch's
 * principal in stakeholderData. FetchDataFromServer regenerates the data and then raises
 * OnFreshDataFetched, and the timer tick queues that fetch on the main thread.
 * UpdateLocalNotificationStatus picks the view models before it refreshes the gauge thresholds and
 * the search bar.
 */
using TalvoTec.Custom.ViewModels.Dashboards.Branches;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.AccountTemplates.Helpers;

namespace TalvoTec.Custom.Pages.Home.Dashboards.Branches;

using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;

/// <summary>
///   The body of the home page &mdash; contains all the different dashboards.
/// </summary>
public partial class BranchSummaryHomePage : ContentPage, INotificationStatusHomePage, IFreezableView, IHomePage
{
    ///   Generates mock performance data for each stakeholder type.
    private static List<PerformanceMetricDto> GenerateMockPerformanceData(StakeholderTypes stakeholderType,
        Random random, double healthFactor)
    {
        // The list keeps the order of the Add calls below, and a stakeholder type with no matching
        // case returns it empty, because the switch has no default.
        var metrics = new List<PerformanceMetricDto>();

        // Small randomization layer (±15%) to avoid repetitive patterns
        var percentBias = random.NextDouble() * 30 - 15;

        // Scales by healthFactor, adds the shared bias and clamps to 0..100; with base 80,
        // healthFactor 0.9 and bias 12 the result is 72 + 12 = 84, while base 5 with bias -15
        // clamps to 0.
        double ApplyBias(double baseValue)
        {
            baseValue *= healthFactor; // global scaling for all branches
            return Math.Clamp(baseValue + percentBias, 0, 100);
        }

        string PercentWithBias(int baseMin, int baseMax)
        {
            // random.Next excludes its upper bound, so (70, 100) yields 70..99, and the value is
            // multiplied by healthFactor here and again inside ApplyBias; for example 80 with
            // factor 0.9 becomes 72, then 64.8, then 76.8 with bias 12, which F0 rounds to "77%".
            var baseValue = random.Next(baseMin, baseMax) * healthFactor;
            return $"{ApplyBias(baseValue):F0}%";
        }

        string PerfLine(string subject)
        {
            // Produces a two-line string, A* from a 2..9 base and A from a 5..24 base, each scaled
            // once by healthFactor and biased, so a negative bias often clamps these small values
            // to 0%.
            var aStar = ApplyBias(random.Next(2, 10));
            var a = ApplyBias(random.Next(5, 25));
            return $"{aStar:F0}% A*\n{a:F0}% As";
        }

        // Each case appends a fixed set of metrics in a fixed order, tagging each one "Admin" or
        // "Finance"; only the Score values are random.
        switch (stakeholderType)
        {
            case StakeholderTypes.Admin:
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.AttendanceDiscipline,
                    Score = PercentWithBias(70, 100),
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.EngagementRate,
                    Score = PercentWithBias(60, 100),
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.CustomerSatisfactionIndex,
                    Score = PercentWithBias(60, 100),
                    Category = "Admin"
                });

                // Next(0, 2) returns 0 or 1, so the status is an even coin flip that neither the
                // bias nor healthFactor affects.
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.FeeStatus,
                    Score = random.Next(0, 2) == 0 ? "Paid" : "Unpaid",
                    Category = "Finance"
                });
                // Although it is a count-style metric, the score goes through PercentWithBias, so
                // a 0..10 base is scaled, biased and shown with a percent sign.
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.OutstandingFeeInstallments,
                    Score = PercentWithBias(0, 11),
                    Category = "Finance"
                });
                // N0 formats the 0..29999 amount with the current culture's group separator and no
                // decimals.
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.OutstandingFeeAmount,
                    Score = $"Rs {random.Next(0, 30000):N0}",
                    Category = "Finance"
                });

                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.SafeSpaceCompliance,
                    Score = PercentWithBias(50, 100),
                    Category = "Admin"
                });
                break;

            case StakeholderTypes.Coordinator:
                // Next(0, 3) == 0 holds for one of three outcomes, so "Pending" appears about a
                // third of the time.
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.TasksCompleted,
                    Score = random.Next(0, 3) == 0 ? "Pending" : "Complete",
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.StudentsCoordinated,
                    Score = $"{random.Next(400, 800)}",
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.EngagementRate,
                    Score = PercentWithBias(70, 100),
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.CoordinationSuccessRate,
                    Score = PercentWithBias(70, 100),
                    Category = "Admin"
                });
                break;

            case StakeholderTypes.Faculty:
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.TasksCompleted,
                    Score = random.Next(0, 3) == 0 ? "Pending" : "Complete",
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.AverageClassRating,
                    Score = PercentWithBias(70, 100),
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.AttendanceDiscipline,
                    Score = PercentWithBias(70, 100),
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.BehavioralHealth,
                    Score = PercentWithBias(70, 100),
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.EngagementRate,
                    Score = PercentWithBias(70, 100),
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.FlagStatus,
                    Score = random.Next(0, 2) == 0 ? "Paid" : "Unpaid",
                    Category = "Finance"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.DeliveryPunctuality,
                    Score = PercentWithBias(70, 100),
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.ObservationAverage,
                    Score = PercentWithBias(60, 100),
                    Category = "Admin"
                });
                // The base NextDouble * 2 + 3 lies in 3..5, and the bias divided by 20 shifts it
                // by at most 0.75 either way before it is clamped to 1..5; for example 0.5 gives
                // 4.0, plus 12 / 20 = 0.6, which renders as "4.6 / 5".
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.DepartmentalRank,
                    Score = $"{Math.Clamp(random.NextDouble() * 2 + 3 + percentBias / 20, 1, 5):0.0} / 5",
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.SafeSpaceCompliance,
                    Score = PercentWithBias(50, 100),
                    Category = "Admin"
                });
                break;

            case StakeholderTypes.Head:
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.TasksCompleted,
                    Score = random.Next(0, 3) == 0 ? "Pending" : "Complete",
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.FlagStatus,
                    Score = random.Next(0, 2) == 0 ? "Paid" : "Unpaid",
                    Category = "Finance"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.EngagementRate,
                    Score = PercentWithBias(60, 100),
                    Category = "Admin"
                });
                break;

            case StakeholderTypes.Principal:
                // The Principal case is the only one that produces multi-line scores, which
                // percentage parsing later rejects, plus plain counts and rupee amounts.
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.AQAMetrics,
                    Score = PerfLine("AQA"),
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.IGCSEMetrics,
                    Score = PerfLine("IGCSE"),
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.EdexcelMetrics,
                    Score = PerfLine("EdExcel"),
                    Category = "Admin"
                });
                // Built inline, not through PerfLine, with 3..7 and 8..14 bases that pass through
                // ApplyBias.
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.IBMetrics,
                    Score = $"{ApplyBias(random.Next(3, 8)):F0}% scored 7\n{ApplyBias(random.Next(8, 15)):F0}% scored 6",
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.StudentsCoordinated,
                    Score = $"{random.Next(400, 800)}",
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.FacultyCount,
                    Score = $"{random.Next(5, 20)}",
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.StaffCount,
                    Score = $"{random.Next(80, 150)}",
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.PrincipleOffenseReports,
                    Score = $"{random.Next(3, 10)}",
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.StudentTrainingHours,
                    Score = $"{random.Next(80, 120)}",
                    Category = "Admin"
                });
                // Unbiased and unscaled: NextDouble * 0.5 + 0.8 lies between 0.8 and 1.3 and is
                // shown with one decimal.
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.PerformanceDemandRatio,
                    Score = $"{random.NextDouble() * 0.5 + 0.8:0.0}",
                    Category = "Admin"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.MonthlyFeeCollectionRate,
                    Score = PercentWithBias(2, 10),
                    Category = "Finance"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.TotalOutstandingDues,
                    Score = $"Rs {random.Next(400000, 800000):N0}",
                    Category = "Finance"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.TotalMonthlyRevenue,
                    Score = $"Rs {random.Next(1500000, 3000000):N0}",
                    Category = "Finance"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.TotalCollections,
                    Score = $"Rs {random.Next(1000000, 2500000):N0}",
                    Category = "Finance"
                });
                metrics.Add(new PerformanceMetricDto
                {
                    PerformanceMetricType = PerformanceMetricTypes.TotalOperationalCost,
                    Score = $"Rs {random.Next(200000, 600000):N0}",
                    Category = "Finance"
                });
                break;
        }

        return metrics;
    }

    /// <summary>
    /// Appends a nine-digit number from 100000000 to 999999998 (the upper bound is excluded) to the
    /// fixed prefix, with no formatting or bias.
    /// </summary>
    private static string RandomPhone(Random random) => $"+923{random.Next(100000000, 999999999)}";

    /// <summary>
    /// Replaces originalViewModels with one row per branch on a 0..100 scale, in branchData's
    /// enumeration order, using the page's Thresholds and no inversion, because inverted inputs are
    /// flipped before averaging.
    /// </summary>
    private void ComputeMetricPerBranch()
    {
        var unified = new List<BranchSummaryViewModel>();

        foreach (var branch in branchData)
        {
            var branchName = branch.Key;

            // Collect valid percentage metrics
            var percentages = branch.Value
                .Where(m => !string.IsNullOrWhiteSpace(m.MetricValue) && m.MetricValue.Contains("%"))
                .Select(m =>
                {
                    // Only values that contain "%" and still parse after it is removed count; a
                    // two-line value such as "5% A*\n12% As" becomes "5 A*\n12 As", fails TryParse
                    // and is dropped, and text without "%" such as "Paid" is filtered out earlier.
                    // Parsing uses the current culture.
                    if (double.TryParse(m.MetricValue.Replace("%", "").Trim(), out var val))
                        return (double?)(m.IsInvertedMetric.Value ? 100 - val : val);
                    return null;
                })
                .Where(v => v.HasValue)
                .Select(v => v.Value)
                .ToList();

            // An empty list yields 0 instead of calling Average, which throws on an empty
            // sequence. For values 80 and an inverted 30 the average is (80 + 70) / 2 = 75, shown
            // as "75%". Math.Round uses banker's rounding by default, so 72.5 shows as "72%".
            double avg = percentages.Any() ? percentages.Average() : 0;

            // Create a unified branch metric
            var unifiedMetric = new BranchSummaryViewModel
            {
                MetricName = branchName,
                MetricValue = $"{Math.Round(avg)}%",
                Thresholds = this.Thresholds,
                IsInvertedMetric = false,
                MinValue = 0,
                MaxValue = 100
            };

            unified.Add(unifiedMetric);

            // ----- Update the principal’s score -----
            // Find the principal in stakeholderData and update their score
            if (stakeholderData.ContainsKey(branchName))
            {
                // The ContainsKey guard avoids a KeyNotFoundException for branches with no
                // stakeholder list, and only the first principal whose CampusName equals the
                // branch key is updated.
                var principal = stakeholderData[branchName]
                    .FirstOrDefault(s => s.StakeholderType == StakeholderTypes.Principal && s.CampusName == branchName);

                if (principal != null)
                {
                    // Writes the same rounded string the branch row shows, so the principal's
                    // score and the branch summary stay equal after each recompute.
                    principal.Score = $"{Math.Round(avg)}%";
                }
            }

        }

        // Store the unified list instead of the original metrics
        originalViewModels = unified;
    }


    /// <summary>
    /// Builds one row per branch that has a metric named kpiName, and branches without that metric
    /// are left out. A null kpiName returns before anything is assigned, so originalViewModels
    /// keeps its previous contents.
    /// </summary>
    private void ExtractKpiMetricForBranches()
    {
        if (kpiName is null) return; // Safety

        var result = new List<BranchSummaryViewModel>();

        foreach (var branch in branchData)
        {
            var branchCampusName = branch.Key;

            // Extract the KPI metric by name
            var kpiMetric = branch.Value
                                  .Where(v => v.MetricName == kpiName)
                                  .FirstOrDefault();

            if (kpiMetric is not null)
            {
                // Parse the value for metric of interest
                double metricValue = 0;
                // The percent sign is removed but the value is not inverted, because
                // IsInvertedMetric is copied onto the row; a value that still fails to parse, such
                // as "Paid", shows as "0%".
                if (double.TryParse(kpiMetric.MetricValue.Replace("%", ""), out var val))
                {
                    metricValue = val;
                }

                // Create a new summary for the branch
                var branchSummary = new BranchSummaryViewModel
                {
                    MetricName = branchCampusName,   // Replace metric name with branch name
                    MetricValue = $"{Math.Round(metricValue)}%",
                    Thresholds = kpiMetric.Thresholds,
                    IsInvertedMetric = kpiMetric.IsInvertedMetric,
                    MinValue = kpiMetric.MinValue,
                    MaxValue = kpiMetric.MaxValue
                };

                result.Add(branchSummary);
            }
        }

        // Bind results to the page
        originalViewModels = result;
    }


    /// <summary>
    /// Sets the three title spans in order from the three arguments, with no fallback for null
    /// values.
    /// </summary>
    private void InitializeTitle(string p1, string p2, string p3)
    {
        CampusTitleSpan1.Text = p1;
        CampusTitleSpan2.Text = p2;
        CampusTitleSpan3.Text = p3;
    }

    /// <summary>
    /// Timer callbacks may fire off the UI thread, so the fetch is queued onto the main thread;
    /// this method returns without waiting for it.
    /// </summary>
    public void ActionOnTimerTick(object timer) // Refreshes all elements on the page
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            FetchDataFromServer();
        });
    }
    /// <summary>
    /// GenerateMockupData runs first, so subscribers receive the regenerated branchData as the
    /// sender, with null event arguments; the null-conditional call skips raising the event when
    /// there are no subscribers.
    /// </summary>
    public void FetchDataFromServer()
    {
        GenerateMockupData();

        OnFreshDataFetched?.Invoke(branchData, null);
    }

    /// <summary>
    ///   Freezes the UI so the user cannot continue operating it until further changes are made.
    /// </summary>
    public void FreezeUI()
    {
        // Starts the activity indicator and shows the blocker layout; UnFreezeUI sets both
        // properties back.
        mainActivityIndicator.IsRunning = true;
        BlockerVerticalLayout.IsVisible = true;
    }

    /// <summary>
    ///   Unfreezes the UI just reverting back whatever was made in the FreezeUI method.
    /// </summary>
    public void UnFreezeUI()
    {
        mainActivityIndicator.IsRunning = false;
        BlockerVerticalLayout.IsVisible = false;
    }

    /// <summary>
    /// Contains no await, so it runs synchronously on the caller's thread. The view models must be
    /// chosen first, because the threshold and search-bar updates follow them.
    /// </summary>
    public async void UpdateLocalNotificationStatus()
    {
        UpdateUIWithPertinentData();
        UpdateGaugeThresholds(true);
        InitializeSearchBar();
    }

    private void UpdateUIWithPertinentData()
    {
        // BranchSpecific binds the stored list for branchName directly, or a new empty list when
        // that key is missing. KPIBased extracts one KPI per branch, and any other value averages
        // every branch.
        if (BranchDashboardType == BranchDashboardType.BranchSpecific)
        {
            originalViewModels = branchData.ContainsKey(branchName) ? branchData[branchName] :
                new List<BranchSummaryViewModel>();
        }
        else if (BranchDashboardType == BranchDashboardType.KPIBased)
        {
            ExtractKpiMetricForBranches();
        }
        else
        {
            ComputeMetricPerBranch();
        }
    }

    public void UpdateUIModulesAccordingToPolicy()
    {
    }

    public void UpdateUIModulesTutorialStatus()
    {
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
    }

    /// <summary>
    /// Plays the sponge animation on the tapped element, then flips the visibility of the threshold
    /// panel, so repeated taps alternate between showing and hiding it.
    /// </summary>
    private void Settings_Tapped(object sender, TappedEventArgs e)
    {
        Animator.SpongeEffect(sender);
        ThresholdsScrollView.IsVisible = !ThresholdsScrollView.IsVisible;
    }

    private void Printer_Tapped(object sender, TappedEventArgs e)
    {
        Animator.SpongeEffect(sender);
    }

    private void ResetThresholds_Clicked(object sender, EventArgs e)
    {
       // InitializedThresholds must hold at least three comma-separated entries, or the indexing
       // below throws; each entry is trimmed before parsing.
       var thresholds = InitializedThresholds.Split(',').Select(p => p.Trim()).ToArray();
       float threshold = -1f;

       // -1 marks a failed parse, so an unparseable entry, or one that is literally -1, falls back
       // to the default; "30, abc, 80" gives 30, 50 and 80.
       if (!float.TryParse(thresholds[0], out threshold)) threshold = -1f;
       Threshold1 = threshold == -1 ? 25f : threshold;

       threshold = -1f;
       if (!float.TryParse(thresholds[1], out threshold)) threshold = -1f;
       Threshold2 = threshold == -1 ? 50f : threshold;

       threshold = -1f;
       if (!float.TryParse(thresholds[2], out threshold)) threshold = -1f;
       Threshold3 = threshold == -1 ? 75f : threshold;
    }
}
