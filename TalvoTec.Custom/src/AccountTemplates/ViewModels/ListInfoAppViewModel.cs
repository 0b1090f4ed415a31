/*
 * Holds the display state for one list row: its text, its image or button, font sizes, colors and
 * three grid column widths. Most setters raise a change notification by name so that bindings
 * refresh. Assigning ItemViewCustomization recomputes the column widths through CustomizeView, and
 * the constructor sets it to Default. Font sizes are stored as named strings and converted to
 * doubles on each read by one shared FontSizeConverter. The row's payload is kept as a plain
 * object in Model.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.AccountTemplates.ViewModels;

public class ListInfoAppViewModel : BaseInfoViewModel
{
    private DateTime _DateTime; 
    /// <summary>
    /// Starts as true, so IsCustomView reads false until this is cleared.
    /// </summary>
    private bool _IsDefaultOrCustomView = true;
    private bool _IsSelected;
    private bool _IsBackgroudHighLightEnabled = true;
    private bool _IsSwitchEnabled;
    private object _Model = null!;
    public string ImagePath { get; set; } = "https://image.shutterstock.com/image-photo/bright-spring-view-cameo-island-600w-1048185397.jpg";
    public string Description { get; set; } = "This is a test";
    public string StatusDescription { get; set; } = "Status";
    public DateTime DateTime { get => _DateTime; set {
            _DateTime = value;
            OnPropertyChanged(nameof(DateTime));
        } }
    public bool IsDefaultOrCustomView
    {
        get => _IsDefaultOrCustomView;
        set
        {
            _IsDefaultOrCustomView = value;
            OnPropertyChanged(nameof(IsDefaultOrCustomView));
        }
    }

    /// <summary>
    /// Computed from IsDefaultOrCustomView on each read and has no notification of its own.
    /// </summary>
    public bool IsCustomView => !IsDefaultOrCustomView;
    public bool IsSelected { get => _IsSelected; set {
            _IsSelected = value;
            OnPropertyChanged(nameof(IsSelected));
        } }

    public bool IsSwitchEnabled
    {
        get => _IsSwitchEnabled;
        set
        {
            _IsSwitchEnabled = value;
            OnPropertyChanged(nameof(IsSwitchEnabled));
        }
    }
    public bool IsBackgroudHighLightEnabled
    {
        get => _IsBackgroudHighLightEnabled;
        set
        {
            _IsBackgroudHighLightEnabled = value;
            OnPropertyChanged(nameof(IsBackgroudHighLightEnabled));
        }
    }

    /// <summary>
    /// True only when the row is selected and highlighting is enabled. For example, a selected row
    /// with highlighting turned off gives false.
    /// </summary>
    public bool HighlightBackground => IsSelected && IsBackgroudHighLightEnabled;
    /// <summary>
    /// Static, so every instance shares one converter.
    /// </summary>
    private static FontSizeConverter fontsSizeConverter = new FontSizeConverter();
    public object Model { get => _Model; set
        {
            // Object inequality compares references, so assigning the instance already held does
            // nothing and raises no notification.
            if (value != _Model)
            {
                _Model = value;
                OnPropertyChanged(nameof(Model));
            } 
        }}
    public ContentView? ContentView 
    {
        get => _ContentView;
        set
        {
            _ContentView = value;
            OnPropertyChanged(nameof(ContentView));
        }}
    private bool _IsImageVisible = true;
    private string _StatusDescriptionFontSizeStr = "Medium";
    private string _DescriptionFontSizeStr = "Title";
    private string _ButtonFontSizeStr = "Title";

    public bool IsImageVisible
    {
        get => _IsImageVisible;
        set
        {
            _IsImageVisible = value;
            // Keeps the image and the button exclusive: showing the image hides the button, and
            // hiding the image shows the button.
            IsButtonVisible = !IsImageVisible;
            OnPropertyChanged(nameof(IsImageVisible));
        }
    }

    public Color DescriptionTextColor { get; set; } = StaticReferences.GetTargetColor("Black");
    /// <summary>
    /// Recomputed from the matching string on every read. The converter's object result is cast to
    /// double.
    /// </summary>
    public double StatusDescriptionFontSize => (double)fontsSizeConverter.ConvertFromString(StatusDescriptionFontSizeStr);
    public double DescriptionFontSize => (double)fontsSizeConverter.ConvertFromString(DescriptionFontSizeStr);
    public double ButtonFontSize => (double)fontsSizeConverter.ConvertFromString(ButtonFontSizeStr);

    public string StatusDescriptionFontSizeStr
    {
        get => _StatusDescriptionFontSizeStr;
        set
        {
            _StatusDescriptionFontSizeStr = value;
            OnPropertyChanged(nameof(StatusDescriptionFontSizeStr));
            // The computed size has no backing field, so it is notified here as well so that bound
            // sizes follow the string.
            OnPropertyChanged(nameof(StatusDescriptionFontSize));
        }
    }
    public string DescriptionFontSizeStr
    {
        get => _DescriptionFontSizeStr;
        set
        {
            _DescriptionFontSizeStr = value;
            OnPropertyChanged(nameof(DescriptionFontSizeStr));
            OnPropertyChanged(nameof(DescriptionFontSize));
        }
    }
    public string ButtonFontSizeStr
    {
        get => _ButtonFontSizeStr;
        set
        {
            _ButtonFontSizeStr = value;
            OnPropertyChanged(nameof(ButtonFontSizeStr));
            OnPropertyChanged(nameof(ButtonFontSize));
        }
    }

    public Color StatusTextColor { get; set; }
    public bool IsStatusVisible { get; set; }
    public bool AnimateOnTap
    {
        get => _AnimateOnTap;
        set
        {
            _AnimateOnTap = value;
            OnPropertyChanged(nameof(AnimateOnTap));
        }
    }

    private bool _AnimateOnTap = true;
    public bool IsButtonVisible { get; set; }
    public double ButtonWidth { get; set; } = 50;
    public double ButtonHeight { get; set; } = 50;
    public double ButtonCornerRadius { get; set; } = 50;
    public string ButtonText { get => _ButtonText;
        set
        {
            // String inequality compares contents, so setting equal text raises no notification.
            if (value != _ButtonText)
            {
                _ButtonText = value;
                OnPropertyChanged(nameof(ButtonText));
            }
        }
    }
    public Color ButtonBackgroundColor { get; set; }
    public Color ItemBackgroundColor { get; set; } = Colors.Transparent;
    public GridLength ItemCol0Width { get; set; } = GridLength.Auto;
    public GridLength ItemCol1Width { get; set; } = GridLength.Auto;
    public GridLength ItemCol2Width { get; set; } = GridLength.Auto;
    private ContentView? _ContentView;
    private string _ButtonText;
    private ItemViewCustomizations _ItemViewCustomization;
    public ItemViewCustomizations ItemViewCustomization
    {
        get => _ItemViewCustomization;
        set
        {
            _ItemViewCustomization = value;
            // Runs before the notification, so listeners that handle the ItemViewCustomization
            // change already see the new widths.
            CustomizeView();
            OnPropertyChanged(nameof(ItemViewCustomization));
        }
    }


    public ListInfoAppViewModel()
    {
        TagProperties.Add("Description");
        // Goes through the property setter, so CustomizeView runs. Default matches no branch
        // there, so the widths keep their Auto initial values.
        ItemViewCustomization = ItemViewCustomizations.Default;
    }

    /// <summary>
    /// Maps each layout to three column widths. Star widths split the leftover space in proportion;
    /// for example, 2*, 3*, 2* gives 2/7, 3/7 and 2/7. An absolute width of 0 collapses a column.
    /// Any other value, Default included, leaves the current widths as they are, so switching back
    /// to Default keeps the widths of the previous layout.
    /// </summary>
    private void CustomizeView()
    {
        if (ItemViewCustomization == ItemViewCustomizations.Button_Status)
        {
            ItemCol0Width = GridLength.Auto;
            ItemCol1Width = GridLength.Auto;
            // The first two columns size to their content and the third column is collapsed.
            ItemCol2Width = new GridLength(0, GridUnitType.Absolute);
        }
        else if (ItemViewCustomization == ItemViewCustomizations.Image_Button_Description_CV)
        {
            ItemCol0Width = new GridLength(2, GridUnitType.Star);
            ItemCol1Width = new GridLength(3, GridUnitType.Star);
            ItemCol2Width = new GridLength(2, GridUnitType.Star);
        }
        else if (ItemViewCustomization == ItemViewCustomizations.Description_Button_SW)
        {
            ItemCol0Width = GridLength.Auto;
            ItemCol1Width = GridLength.Auto;
            // The only star column takes all the space left after the two Auto columns.
            ItemCol2Width = new GridLength(2, GridUnitType.Star);
        }
        else if (ItemViewCustomization == ItemViewCustomizations.Image_Description_CV)
        {
            ItemCol0Width = new GridLength(2, GridUnitType.Star);
            ItemCol1Width = new GridLength(3, GridUnitType.Star);
            ItemCol2Width = new GridLength(0, GridUnitType.Absolute);
        }
    }
}
