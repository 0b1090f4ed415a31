/*
 * Keeps a list of keyboard-entry views taken from StudentClassTestGradingPage, passing each
 * focused entry to AddToRecord and taking entries out of that list when they lose focus.
 */
using TalvoTec.Custom.Pages.SubPages;
using MetadataExtractor;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentClassTestEditingItemSubView : ContentView
{
    private List<View> _KeyboardEntries;

    public StudentClassTestEditingItemSubView()
	{
		InitializeComponent();

        _KeyboardEntries = StudentClassTestGradingPage.KeyboardEntries;
    }

    void NameLabelTapped(object sender, TappedEventArgs e)
    {
    }

    void KeyboardEntry_Focused(object sender, FocusEventArgs e)
    {
        AddToRecord(sender as View);
    }

    void AddToRecord(View? view)
    {
    }

    /// <summary>
    /// Static, so one flag covers every instance; while it is set, losing focus leaves the list
    /// unchanged.
    /// </summary>
    static bool bulkRemovalInProgress;

    void KeyboardEntry_UnFocused(object sender, FocusEventArgs e)
    {
        if (bulkRemovalInProgress)
            return;

        // A sender that is not a View casts to null, so only entries already in the list are
        // removed.
        if (true == _KeyboardEntries.Contains(sender as View))
            _KeyboardEntries.Remove(sender as View);
    }
}
