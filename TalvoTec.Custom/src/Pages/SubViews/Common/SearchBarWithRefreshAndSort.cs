/*
 * Filters, sorts and reloads a bound observable collection from a master list, using delegates
 * supplied by the caller. Initialize attaches the text-changed handler and the two tap handlers
 * once. Each handler calls SortFilterAndUpdateUI, which orders the master list by the chosen sort
 * delegate and then passes it to FilterAndUpdateCollection to filter by the search text. The
 * handlers keep the lists and the refresh delegate from the first call. The search and sort
 * delegates are read from fields, so they follow the latest call.
 */
using System.Collections.ObjectModel;
using TalvoTec.Custom.AccountTemplates.Helpers;
using ModelsSharedProject.DataModels.Custom.Helpers;
namespace TalvoTec.Custom.Pages.SubViews.Common;

public partial class SearchBarWithRefreshAndSort : ContentView
{
    private SearchItemsDelegate? searchItemsDelegate = null;
    private Dictionary<(SortOrder, string)?, SortItemsDelegate>? sortChoicesAndDelegates = null;
    /// <summary>
    /// Holds the text picked in the action sheet. It is compared with ConstructKey output, and null
    /// means no sort is applied.
    /// </summary>
    private string? sortChoice = null;
    /// <summary>
    /// Stops repeated Initialize calls from attaching duplicate handlers.
    /// </summary>
    private bool isInitialized = false;

    public SearchBarWithRefreshAndSort()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Initialize this control by calling this function
    /// </summary>
    public void Initialize<T>(ObservableCollection<T> boundCollection, List<T> originalItems, SearchItemsDelegate searchDel, Dictionary<(SortOrder, string)?, SortItemsDelegate> sortChoicesAndDels, RefreshItemsDelegate<T> refreshDel)
    {
        searchItemsDelegate = searchDel;
        sortChoicesAndDelegates = sortChoicesAndDels;
        var retreiveItemsDelegate = refreshDel;

        if (!isInitialized)
        {
            mainSearchEntry.TextChanged += (s, e) =>
            {
                SortFilterAndUpdateUI(
                    originalItems,
                    boundCollection);
            };

            sortImage.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await Animator.SpongeEffect(sortImage, AnimationSpeed.Fast, 0.8);
                    string[] choices = sortChoicesAndDelegates.Keys
                        .Select(k => ConstructKey(k)).ToArray();

                    string? result = await Shell.Current.DisplayActionSheet("Choose Sort Option", "Cancel", null, choices);

                    sortChoice = result;
                    // sortChoice is stored before this check, so after a cancel later text edits
                    // find no matching key and show the list unsorted.
                    if (sortChoice == null || sortChoice == "Cancel") return;
                    SortFilterAndUpdateUI(
                    originalItems,
                    boundCollection);
                })


            });

            refreshImage.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await Animator.SpongeEffect(refreshImage, AnimationSpeed.Fast, 0.8);
                    (originalItems, boundCollection) = retreiveItemsDelegate.Invoke();
                    SortFilterAndUpdateUI(
                    originalItems,
                    boundCollection);
                })


            });
        }


        isInitialized = true;

        // The first fill shows every original item, unfiltered and unsorted.
        AppHelper.RefreshCollection(boundCollection, originalItems, true);

    }


    //Functions
    private void FilterAndUpdateCollection<T>(List<T> inputList, ObservableCollection<T> boundCollection)
    {
        var filteredList = inputList.Where(v => searchItemsDelegate!.Invoke(v!, mainSearchEntry.Text));
        AppHelper.RefreshCollection(boundCollection, filteredList.ToList(), true);
    }

    private void SortFilterAndUpdateUI<T>(List<T> originalItems, ObservableCollection<T> boundCollection)
    {
        // Keys are found by rebuilding their display string, so the action sheet text must match
        // ConstructKey exactly.
        var targetKey = sortChoicesAndDelegates!.Keys
        .Where(k => ConstructKey(k) == sortChoice)
        .FirstOrDefault();
        if (targetKey == null)
        {
            FilterAndUpdateCollection(originalItems, boundCollection);
            sortArrowImageUp.IsVisible = false;
            sortArrowImageDown.IsVisible = false;

            return;
        }
        sortCategoryLabel.Text = targetKey.Value.Item2;
        // The direction is read from the choice string itself. For example, "Ascending by Name"
        // contains "Ascending".
        if (sortChoice!.Contains(SortOrder.Ascending.ToString()))
        {
            FilterAndUpdateCollection(
                        originalItems
                        .OrderBy(v => sortChoicesAndDelegates[targetKey]!.Invoke(v!)).ToList(),
                        boundCollection);
            sortArrowImageUp.IsVisible = true;
            sortArrowImageDown.IsVisible = false;

        }
        else if (sortChoice.Contains(SortOrder.Descending.ToString()))
        {
            FilterAndUpdateCollection(
            originalItems
            .OrderByDescending(v => sortChoicesAndDelegates[targetKey]!.Invoke(v!)).ToList(),
            boundCollection);
            sortArrowImageUp.IsVisible = false;
            sortArrowImageDown.IsVisible = true;



        }
        else
        {
            FilterAndUpdateCollection(originalItems, boundCollection);
            sortArrowImageUp.IsVisible = false;
            sortArrowImageDown.IsVisible = false;

        }
        // The no-match path returns earlier, so the label keeps its previous visibility there.
        sortCategoryLabel.IsVisible = !string.IsNullOrWhiteSpace(sortCategoryLabel.Text);

    }

    /// <summary>
    /// Builds the display text for a key. For example, (Descending, "Date") gives "Descending by
    /// Date", (Ascending, null) gives "Ascending", and a null key gives an empty string.
    /// </summary>
    private static string ConstructKey((SortOrder, string)? k)
    {
        return $"{k?.Item1}{(k?.Item2 == null ? "" : " by " + k.Value.Item2)}";
    }
}
