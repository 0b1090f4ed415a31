/*
 * Shows one grade's timetable: it builds the grid rows from the given periods, lists each day's
 * start and end times, and lets the user delete the timetable through an HTTP call. The
 * constructor gives every period a reference to the same list and subscribes to its update event.
 * Any period change then recomputes the daily times from that shared list.
 */
using System.Collections.ObjectModel;
using ClientLibrariesNET;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Interfaces;
using TalvoTec.Custom.AccountTemplates.Views.SubViews.TimeTable;
using TalvoTec.Custom.ViewModels.TimeTable;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Pages.SubPages.TimeTable;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TimeTableDetailPage : ContentPage
{
    private int? TimeTableId;
    private List<TimeTablePeriodViewModel> _organizedPeriods;
	public TimeTableDetailPage(List<TimeTablePeriodViewModel> organizedPeriods, string gradeName, int timeTableId)
	{
		InitializeComponent();

        mainTimeTableGrid.CreateTimeTableRows(organizedPeriods);

        mainTimesCollectionView.ItemsSource = CalculateDailyDurations(organizedPeriods);

        // This runs after the first duration calculation. Later edits to any period are therefore
        // picked up only through PeriodUpdated.
        AttachOriginalPeriodListToIndividualPeriods(organizedPeriods);

        classNameLabel.Text = gradeName;

        TimeTableId = timeTableId;       

		_organizedPeriods = organizedPeriods;

        // Only the icon is hidden; Delete_Tapped does not check the role itself.
        if (!StaticReferences.IsCurrentRoleAnAdminRole)  mainDeleteImage.IsVisible = false;
    }

    private void AttachOriginalPeriodListToIndividualPeriods(List<TimeTablePeriodViewModel> organizedPeriods)
    {
        foreach (var period in organizedPeriods)
        {
            period.AllOrganizedPeriods = organizedPeriods;
            period.PeriodUpdated += Period_PeriodUpdated;
        }
    }

    private void Period_PeriodUpdated(object sender, EventArgs e)
    {
        // Replaces the whole ItemsSource with a fresh collection instead of updating the existing
        // entries.
        mainTimesCollectionView.ItemsSource = CalculateDailyDurations(_organizedPeriods);
    }

    /// <summary>
    /// Returns one entry per distinct PeriodDayNumber, in order of first appearance; null input
    /// gives a null ItemsSource.
    /// </summary>
    static ObservableCollection<SchoolDailyDuration> CalculateDailyDurations(List<TimeTablePeriodViewModel> organizedPeriods)
    {
        if (organizedPeriods == null) return null;

        var timeGroups = organizedPeriods.GroupBy(o => o.PeriodDayNumber);

        ObservableCollection<SchoolDailyDuration> dailyDurations = new();
       

        foreach (var timeGroup in timeGroups)
        {
            // Holding blocks are removed first, then leading Limbo periods are skipped. For
            // example, with Limbo, HoldingBlock, Lesson 08:00, Lesson 09:00 (45 min), Limbo, the
            // first period is 08:00 and the last is 09:00.
            var firstPeriodOfTheDay = timeGroup.
                Where(p => p.PeriodType != PeriodType.HoldingBlock)
                .SkipWhile(p => p.PeriodType == PeriodType.Limbo)
                .FirstOrDefault();

            var lastPeriodOfTheDay = timeGroup
                .Where(p => p.PeriodType != PeriodType.HoldingBlock)
                .Reverse()
                .SkipWhile(p => p.PeriodType == PeriodType.Limbo)
                .FirstOrDefault();

            
            // A day made only of holding blocks and Limbo periods falls back to its raw first and
            // last entries.
            if (firstPeriodOfTheDay == null) firstPeriodOfTheDay = timeGroup.First();
            if (lastPeriodOfTheDay == null) lastPeriodOfTheDay = timeGroup.Last();

            var start = firstPeriodOfTheDay.StartTime ?? TimeSpan.FromMinutes(0);

            // Continuing the example, 09:00 plus 45 minutes gives 09:45; a missing start counts as
            // midnight.
            var end = ( lastPeriodOfTheDay.StartTime ?? TimeSpan.FromMinutes(0)) + TimeSpan.FromMinutes(lastPeriodOfTheDay.Duration);

            dailyDurations.Add(new SchoolDailyDuration
            {
                StartTime = DateTime.Today.Add(start),
                EndTime = DateTime.Today.Add(end)
            });
        }

        return dailyDurations;
    }

    private async void Delete_Tapped(object sender, TappedEventArgs e)
    {
        if (await Shell.Current.DisplayAlert("Confirm", "Are you sure you want to delete this TimeTable?", "Yes", "Cancel"))
        {
            var category = StaticReferences.HttpCommsObject;
            var response = await category.DeleteEntity($"TimeTables/DeleteTimeTable/{TimeTableId}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            if (response.IsSuccessStatusCode)
            {
                await Shell.Current.DisplayAlert("Success", "TimeTable has been deleted successfully.", "Ok");
                
                // The page is popped only after a successful delete; on failure the user stays
                // here.
                await Shell.Current.Navigation.PopAsync();
            }
            else
            {
                await Shell.Current.DisplayAlert("System Error", "TimeTable could not be deleted. Try again later.", "Ok");
            }
        }
    }
}
