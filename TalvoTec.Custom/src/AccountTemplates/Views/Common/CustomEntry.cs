using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

/// <summary>
/// An Entry that EntryTabbedNavigationHelper can move focus to and from with Tab and Shift+Tab (the
/// key presses come from the platform handler set up in MauiProgram), and that can refuse negative
/// numbers.
/// </summary>
public class CustomEntry : Entry
{
    public static readonly BindableProperty AttachedViewModelProperty = BindableProperty.Create(nameof(AttachedViewModel), typeof(BaseInfoViewModel), typeof(CustomEntry), null, BindingMode.TwoWay);

    public BaseInfoViewModel AttachedViewModel
    {
        get => (BaseInfoViewModel)GetValue(AttachedViewModelProperty);
        set => SetValue(AttachedViewModelProperty, value);
    }

    /// <summary>
    /// The name of the view-model property the Text is bound to.
    /// </summary>
    public string BindedPropertyName { get; set; }

    public bool AllowPositiveValuesOnly { get; set; }

    public bool TabToNextEntryEnabled { get; set; }

    public bool TabToPreviousEntryEnabled { get; set; }

    public event EventHandler TabPressed;

    public event EventHandler ShiftTabPressed;

    public CustomEntry()
    {
        TextChanged += CustomEntry_TextChanged;
    }

    /// <summary>
    /// Returns true when the Tab was consumed (focus moves to the next entry).
    /// </summary>
    public bool OnTabPressed()
    {
        if (!TabToNextEntryEnabled)
            return false;
        TabPressed?.Invoke(this, EventArgs.Empty);
        return true;
    }

    /// <summary>
    /// Returns true when the Shift+Tab was consumed (focus moves to the previous entry).
    /// </summary>
    public bool OnShiftTabPressed()
    {
        if (!TabToPreviousEntryEnabled)
            return false;
        ShiftTabPressed?.Invoke(this, EventArgs.Empty);
        return true;
    }

    private void CustomEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        // A negative number typed into a positive-only entry is undone.
        if (AllowPositiveValuesOnly && double.TryParse(e.NewTextValue, out var value) && value < 0)
        {
            Text = e.OldTextValue;
        }
    }
}
