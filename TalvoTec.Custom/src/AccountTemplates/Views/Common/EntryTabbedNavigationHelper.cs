/*
 * Moves keyboard focus between custom entries in the order of a list of view models.
 * InitializeHelper supplies that ordered list. Each entry then registers through AddEntryToList,
 * which subscribes to its Completed, Tab and Shift+Tab events. Neighbours are found by view-model
 * index. When the entry bound to the last view model registers, tab flags are set on all entries
 * registered so far.
 */
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public class EntryTabbedNavigationHelper
{
    List<CustomEntry> entries = new List<CustomEntry>();
    /// <summary>
    /// Sets the navigation order. Entries are matched to it by AttachedViewModel, not by the order
    /// they registered in.
    /// </summary>
    List<BaseInfoViewModel> entryViewModels = new List<BaseInfoViewModel>();

    public EntryTabbedNavigationHelper()
    {

    }

    public void InitializeHelper(List<BaseInfoViewModel> viewModels)
    {
        entryViewModels.AddRange(viewModels);
    }

    public void AddEntryToList(object sender)
    {
        // An entry that is already registered is ignored, so its handlers are not attached twice.
        if (!entries.Contains(sender as CustomEntry))
        {
            var Entry = sender as CustomEntry;
            Entry.Completed += CustomEntry_Completed;
            Entry.TabPressed += CustomEntry_TabPressed;
            Entry.ShiftTabPressed += CustomEntry_ShiftTabPressed;

            entries.Add(Entry);

            // Tab flags are set only when the entry bound to the final view model registers.
            // Entries registered after it get no flags set here.
            var LastViewModel = entryViewModels.LastOrDefault();
            if (LastViewModel != null && Entry.AttachedViewModel == LastViewModel)
            {
                InitializeEntryTabbedBehavior();
            }
        }
    }

    private void CustomEntry_ShiftTabPressed(object sender, EventArgs e)
    {
        FocusOnPreviousEntry(sender);
    }

    private void CustomEntry_Completed(object sender, EventArgs e)
    {
        FocusOnNextEntry(sender);
    }

    private void CustomEntry_TabPressed(object sender, EventArgs e)
    {
        FocusOnNextEntry(sender);
    }

    private void FocusOnPreviousEntry(object sender)
    {
        var Entry = sender as CustomEntry;

        // For example, with view models A, B, C and focus on B's entry, index 1 moves focus to A's
        // entry. On A's entry nothing happens.
        int Idx = entryViewModels.IndexOf(Entry.AttachedViewModel);
        if (Idx - 1 >= 0)
        {
            var DesiredEntry = entries.Where(e => e.AttachedViewModel == entryViewModels[Idx - 1]).FirstOrDefault();
            if (DesiredEntry != null)
            {
                DesiredEntry.Focus();
            }
        }
    }

    private void FocusOnNextEntry(object sender)
    {
        var Entry = sender as CustomEntry;

        int Idx = entryViewModels.IndexOf(Entry.AttachedViewModel);
        if (Idx + 1 < entryViewModels.Count)
        {
            // If no registered entry is bound to the next view model, focus stays where it is
            // rather than skipping ahead.
            var DesiredEntry = entries.Where(e => e.AttachedViewModel == entryViewModels[Idx + 1]).FirstOrDefault();
            if (DesiredEntry != null)
            {
                DesiredEntry.Focus();
            }
        }
    }

    private void InitializeEntryTabbedBehavior()
    {
        // Flags follow registration order, not view-model order. Inner entries get both
        // directions, and indexes 0 and last are set below.
        for (int i = 1; i < entries.Count - 1; i++)
        {
            entries[i].TabToNextEntryEnabled = true;
            entries[i].TabToPreviousEntryEnabled = true;
        }

        var FirstEntry = entries.FirstOrDefault();
        if(FirstEntry != null)
        {
            // A single entry is both first and last, so both directions are turned off.
            if(entries.Count == 1)
            {
                FirstEntry.TabToPreviousEntryEnabled = false;
                FirstEntry.TabToNextEntryEnabled = false;
            }
            else
            {
                FirstEntry.TabToPreviousEntryEnabled = false;
                FirstEntry.TabToNextEntryEnabled = true;
            }
        }

        var LastEntry = entries.LastOrDefault();
        if(LastEntry != null)
        {
            if (entries.Count == 1)
            {
                LastEntry.TabToPreviousEntryEnabled = false;
                LastEntry.TabToNextEntryEnabled = false;
            }
            else
            {
                LastEntry.TabToPreviousEntryEnabled = true;
                LastEntry.TabToNextEntryEnabled = false;
            }
        }     
    }
}
