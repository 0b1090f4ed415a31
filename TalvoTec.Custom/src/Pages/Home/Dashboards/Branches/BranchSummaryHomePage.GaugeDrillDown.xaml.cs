/*
 * Sets up search, filtering and sorting over the branch metric list and handles taps on the
 * summary gauges, which open follow-up pages. The search bar gets the displayed collection, the
 * original view models, a name filter, a table of sort keys and a refresh callback that fetches
 * from the server. A gauge tap on the overall dashboard offers three drill-downs: one campus's
 * dashboard, a comparison of one metric across campuses, or the stakeholders of one campus. Each
 * drill-down builds its page, starts that page's data fetch, and then pushes it onto the Shell
 * navigation stack.
 */
using System;
using System.Collections.Generic;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates.Views;
using TalvoTec.Custom.AccountTemplates.Views.SubViews.Widgets;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Registration.Dashboards.Branches;
using TalvoTec.Custom.Pages.SubViews.Common;
using TalvoTec.Custom.ViewModels.Dashboards.Branches;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using static ModelsSharedProject.DataModels.Custom.Enums.AppEnums;

namespace TalvoTec.Custom.Pages.Home.Dashboards.Branches;
/// <summary>
/// Represents a page that displays a summary of branch metrics.
/// </summary>
public partial class BranchSummaryHomePage : ContentPage, INotificationStatusHomePage, IFreezableView, IHomePage
{
    /// <summary>
    /// Initializes the search bar; the filter keeps a view model when its lowercased MetricName
    /// contains the lowercased search text, and null search text counts as an empty string, which
    /// matches every name.
    /// </summary>
    private void InitializeSearchBar()
    {
        searchBar.Initialize(
        branchModelCollection, originalViewModels,
        (v, str) => ((BranchSummaryViewModel)v).MetricName.ToLowerInvariant().Contains(str?.ToLowerInvariant() ?? ""),
        new()
        {
            { (SortOrder.Ascending, "Value"), delegate(object v) { return double.TryParse(((BranchSummaryViewModel)v).MetricValue.Replace(("%"),""), out double value) ? value : double.MaxValue; } },
            { (SortOrder.Descending, "Value"), delegate(object v) { return double.TryParse(((BranchSummaryViewModel)v).MetricValue.Replace(("%"),""), out double value) ? value : double.MinValue; } },
            { (SortOrder.Ascending, "Name"), delegate(object v) { return ((BranchSummaryViewModel)v).MetricName; } },
            { (SortOrder.Descending, "Name"), delegate(object v) { return ((BranchSummaryViewModel)v).MetricName; } },
            { (SortOrder.Default, null), delegate(object v) { return 0; } },
        },
        delegate() { FetchDataFromServer(); return Tuple.Create(originalViewModels, branchModelCollection); });
    }

    /// <summary>
    /// Handles taps only when BranchDashboardType is Overall; other dashboard types just get the
    /// sponge animation.
    /// </summary>
    private async void Gauge_Tapped(object sender, TappedEventArgs e)
    {
        await Animator.SpongeEffect(sender);
        if (BranchDashboardType == BranchDashboardType.Overall)
        {
            List<String> options = new() { "See Detailed metrics", "Compare with other Campuses", "Inspect teachers, students etc" };

            string answer = await Shell.Current.DisplayActionSheet($"Choose Options for {((sender as SemiCircularGaugeWidget).MetricName)}", "Cancel", null, options[0], options[1], options[2]);


            // Returning here happens before the busy indicator is shown, so there is nothing to
            // reset.
            if (answer == null || answer == "Cancel") return; // No selection made
            // The busy indicator and blocking layout stay up until a page has been pushed, and are
            // cleared again at the end of the handler or on a cancelled metric or type choice.
            mainActivityIndicator.IsRunning = true;
            BlockerVerticalLayout.IsVisible = true;

            if (answer == options[0])
            {
                // If the gauge is not bound to a BranchSummaryViewModel, the name falls back to
                // "Unknown Campus".
                string branchName = ((sender as SemiCircularGaugeWidget)?.BindingContext as BranchSummaryViewModel)?.MetricName ?? "Unknown Campus";

                BranchSummaryHomePage pageToPushOntoStackLocal = new(branchName);
                pageToPushOntoStackLocal.Title = $"{branchName} Dashboard";
                // The data fetch is started before the push, so the new page can begin loading
                // while the navigation happens.
                pageToPushOntoStackLocal.FetchDataFromServer();
                await Shell.Current.Navigation.PushAsync(pageToPushOntoStackLocal);
            }
            else if (answer == options[1])
            {
                // Collects every metric name across all branches in branchData, removes duplicates
                // and sorts them, so each metric is offered once.
                List<String> localBranchMetrics = [.. branchData.SelectMany(b => b.Value.Select(v => v.MetricName)).Distinct().Order()];
                string response = await Shell.Current.DisplayActionSheet("Choose Comparison Metric", "Cancel", null, [.. localBranchMetrics]);
                if (response == null || response == "Cancel") // No selection made
                {
                    mainActivityIndicator.IsRunning = false;
                    BlockerVerticalLayout.IsVisible = false;
                    return;
                }
                // The second constructor argument true builds the page around a single metric
                // across campuses, rather than around a single branch as in the first option.
                BranchSummaryHomePage pageToPushOntoStackLocal = new(response, true);
                pageToPushOntoStackLocal.Title = $"{response} Dashboard";
                pageToPushOntoStackLocal.FetchDataFromServer();
                await Shell.Current.Navigation.PushAsync(pageToPushOntoStackLocal);
            }
            else
            {
                var gauge = sender as SemiCircularGaugeWidget;
                string tappedBranchName = (gauge?.BindingContext as BranchSummaryViewModel)?.MetricName ?? "Unknown Campus";

                // Every StakeholderTypes value is offered once by its display name, and the chosen text
                // is mapped back to the enum.
                List<string> localBranchMetrics = [.. ((StakeholderTypes[])(Enum.GetValues(typeof(StakeholderTypes)))).Cast<StakeholderTypes>().Distinct().Select(d => d.GetDisplayNameFromEnumValue())];
                string response = await Shell.Current.DisplayActionSheet("Choose Type", "Cancel", null, [.. localBranchMetrics]);
                if (response == null || response == "Cancel") // No selection made
                {
                    mainActivityIndicator.IsRunning = false;
                    BlockerVerticalLayout.IsVisible = false;
                    return;
                }
                StakeholderTypes stakeholderEnum = (StakeholderTypes)response.GetEnumFromDisplayName(typeof(StakeholderTypes));
                if (stakeholderEnum == StakeholderTypes.Personnel)
                {
                    // Uses the first stakeholder of the chosen type recorded for the tapped
                    // branch; if the branch has no entry in stakeholderData, or no stakeholder of
                    // that type, the page gets null.
                    PersonnelDetailsPage personnelDetailsPage = new(stakeholderData.TryGetValue(tappedBranchName, out List<StakeholderModel>? value) ? value.Where(s => s.StakeholderType == stakeholderEnum).FirstOrDefault() : null);
                    personnelDetailsPage.FetchPersonData();
                    await Shell.Current.Navigation.PushAsync(personnelDetailsPage);
                }
                else
                {
                    var pageToPushOntoStackLocal = new PersonnelPage(stakeholderEnum, tappedBranchName, $"{response} at {tappedBranchName}");
                    pageToPushOntoStackLocal.Title = $"Stakeholder Details {tappedBranchName}";
                    pageToPushOntoStackLocal.FetchPersonnelData();
                    await Shell.Current.Navigation.PushAsync(pageToPushOntoStackLocal);
                }

            }
            // Reached after the awaited push completes, so the blocker stays up during navigation.
            mainActivityIndicator.IsRunning = false;
            BlockerVerticalLayout.IsVisible=false;
        }
    }

    private void CloseSettings_Tapped(object sender, TappedEventArgs e)
    {
        // Hides the thresholds panel.
        ThresholdsScrollView.IsVisible = false;
    }
}
