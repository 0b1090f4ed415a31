/*
 * Shows a searchable, sortable list of personnel of one stakeholder type for one campus.
 * FetchPersonnelData fills originalStakeholderList, hands it with the bound Stakeholders
 * collection to the search bar along with a filter, sort keys and a reload callback, then shows
 * the full list. Tapping an item opens a details page, and the text-change and refresh handlers
 * filter or reload from the same source list.
 */
using TalvoTec.Custom.Pages.Home.Dashboards.Branches;
using TalvoTec.Custom.Pages.SubViews.Common;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.Custom.Helpers;
using System.Collections.ObjectModel;
using TalvoTec.Custom.AccountTemplates.Helpers;

namespace TalvoTec.Custom.Pages.Registration.Dashboards.Branches;
public partial class PersonnelPage : ContentPage
{
    public string PageHeading { get; set; }
    private StakeholderTypes stakeholderType { get; set; }
    public ObservableCollection<StakeholderModel> Stakeholders { get; set; } = [];

    public PersonnelPage(StakeholderTypes stakeholder, string campusName, string heading)
    {
        InitializeComponent();
        PageHeading = heading;
        stakeholderType = stakeholder;
        campus = campusName;
        // Binding to itself lets the XAML read PageHeading and Stakeholders directly.
        BindingContext = this;
    }

    string campus;
    /// <summary>
    /// Unfiltered source list; Stakeholders holds only what is shown. It stays null until the mock
    /// branch of FetchPersonnelData assigns it.
    /// </summary>
    List<StakeholderModel> originalStakeholderList = null;
    public void FetchPersonnelData()
    {
        mainActivityIndicator.IsRunning = true;
        BlockerVerticalLayout.IsVisible = true;
        if (BranchSummaryHomePage.UseMockup)
        {
            // An unknown campus gives an empty list; otherwise only matching types are kept, e.g.
            // five campus records with two of this type yield two.
            originalStakeholderList = BranchSummaryHomePage.stakeholderData.TryGetValue(campus, out var Data)
                ? [.. Data.Where(s => s.StakeholderType == this.stakeholderType)]
                : [];
        }

        // Sort keys are picked by (order, field); Performance parses Score after trimming a
        // trailing '%', so " 87.5% " sorts as 87.5 and unparseable values as 0, while the default
        // key returns 0 for every item.
        searchBar.Initialize(
            Stakeholders,
            originalStakeholderList,
            (p, searchText) =>
            {
                StakeholderModel personnel = p as StakeholderModel;
                // A null search text becomes empty, and every string contains the empty string, so
                // all items match.
                return personnel.Name.Contains(searchText ?? string.Empty, StringComparison.OrdinalIgnoreCase) ||
                        personnel.Designation.Contains(searchText ?? string.Empty, StringComparison.OrdinalIgnoreCase) ||
                        personnel.Phone.Contains(searchText ?? string.Empty, StringComparison.OrdinalIgnoreCase) ||
                        personnel.Email.Contains(searchText ?? string.Empty, StringComparison.OrdinalIgnoreCase);

            },
            new()
            {

                { (SortOrder.Ascending, "Name"), p => (p as StakeholderModel).Name },
                { (SortOrder.Ascending, "Designation"), p => (p as StakeholderModel).Designation },
                { (SortOrder.Ascending, "Performance"), p => double.TryParse(Convert.ToString((p as StakeholderModel).Score)?.Trim().TrimEnd('%'), out var score) ? score : 0d },



                { (SortOrder.Descending, "Name"), p => (p as StakeholderModel).Name },
                { (SortOrder.Descending, "Designation"), p => (p as StakeholderModel).Designation },
                { (SortOrder.Descending, "Performance"), p => double.TryParse(Convert.ToString((p as StakeholderModel).Score)?.Trim().TrimEnd('%'), out var score) ? score : 0d },
            

                { (SortOrder.Default, null), p => 0 },


            },
            () =>
            {
                // Reloading re-runs the whole fetch, which also re-initializes the search bar,
                // then returns the fresh source and displayed collections.
                FetchPersonnelData();
                return Tuple.Create(originalStakeholderList, Stakeholders);
            });

        // Copying the full list here clears any filter left from earlier.
        AppHelper.RefreshCollection(Stakeholders, originalStakeholderList);
        mainActivityIndicator.IsRunning = false;
        BlockerVerticalLayout.IsVisible = false;

    }

    private async void PersonTapped(object sender, TappedEventArgs e)
    {
        await Animator.SpongeEffect(sender);
        mainActivityIndicator.IsRunning = true;
        // Each tapped item's BindingContext is the StakeholderModel it displays.
        var person = (sender as TalvoTec.Custom.AccountTemplates.Views.Common.CustomItemBorder).BindingContext as StakeholderModel;
        var personnelDetailsPage = new PersonnelDetailsPage(person);
        // Details are loaded before the push so the page has data when shown.
        personnelDetailsPage.FetchPersonData();
        await Shell.Current.Navigation.PushAsync(personnelDetailsPage);

        mainActivityIndicator.IsRunning = false;

    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
    }


    private void mainSearchEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Same match rule as the search bar filter, e.g. "eng" matches a Designation of
        // "Engineer".
        var searchResult = originalStakeholderList.Where(p => p.Name.Contains(e.NewTextValue ?? string.Empty, StringComparison.OrdinalIgnoreCase) ||
         p.Designation.Contains(e.NewTextValue ?? string.Empty, StringComparison.OrdinalIgnoreCase) ||
         p.Phone.Contains(e.NewTextValue ?? string.Empty, StringComparison.OrdinalIgnoreCase) ||
         p.Email.Contains(e.NewTextValue ?? string.Empty, StringComparison.OrdinalIgnoreCase))
            .ToList();


         AppHelper.RefreshCollection(Stakeholders, searchResult);
        
    }

    private void CollectionRefreshing(object sender, EventArgs e)
    {
        // A refresh rebuilds the list from scratch rather than keeping the current filter.
        FetchPersonnelData();

    }
}
