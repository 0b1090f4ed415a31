/*
 * Hosts a GraphicsView whose drawable is a SemiCircularGaugeDrawable and passes the gauge settings
 * on to it. Metric name, value, thresholds, inversion and the min/max range are bindable
 * properties. Each one's changed callback converts the new value, writes it onto the drawable and
 * invalidates the view so the gauge is redrawn. The two colors are plain CLR properties that push
 * straight to the drawable when set. The constructor must run before any of this, because it
 * installs the drawable when the XAML does not declare one.
 */
using TalvoTec.Custom.Drawables;
using static System.Convert;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews.Widgets;

public partial class SemiCircularGaugeWidget : ContentView
{
    public float MinValue
    {
        get => (float)GetValue(MinValueProperty);
        set => SetValue(MinValueProperty, value);
    }

    public float MaxValue
    {
        get => (float)GetValue(MaxValueProperty);
        set => SetValue(MaxValueProperty, value);
    }

    public string MetricName
    {
        get => (string)GetValue(MetricNameProperty);
        set => SetValue(MetricNameProperty, value);
    }

    public string MetricValue
    {
        get => (string)GetValue(MetricValueProperty);
        set => SetValue(MetricValueProperty, value);
    }

    public string Thresholds
    {
        get => (string)GetValue(ThresholdsProperty);
        set => SetValue(ThresholdsProperty, value);
    }

    /// <summary>
    /// Nullable, but the drawable always receives a plain bool: null is passed on as false.
    /// </summary>
    public bool? IsInvertedMetric
    {
        get => (bool?)GetValue(IsInvertedMetricProperty);
        set => SetValue(IsInvertedMetricProperty, value);
    }
    public static readonly BindableProperty MetricNameProperty = BindableProperty.Create(
        propertyName: nameof(MetricName),
        returnType: typeof(string),
        declaringType: typeof(SemiCircularGaugeWidget),
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnMetricNameChanged);
    public static readonly BindableProperty MetricValueProperty = BindableProperty.Create(
        propertyName: nameof(MetricValue),
        returnType: typeof(string),
        declaringType: typeof(SemiCircularGaugeWidget),
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnMetricValueChanged);
    public static readonly BindableProperty ThresholdsProperty = BindableProperty.Create(
        propertyName: nameof(Thresholds),
        returnType: typeof(string),
        declaringType: typeof(SemiCircularGaugeWidget),
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnThresholdsChanged);
    public static readonly BindableProperty IsInvertedMetricProperty = BindableProperty.Create(
        propertyName: nameof(IsInvertedMetric),
        returnType: typeof(bool?),
        declaringType: typeof(SemiCircularGaugeWidget),
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnIsInvertedMetricChanged
    );
    
    /// <summary>
    /// The changed callback fires only when a value differs from the current one, so these defaults
    /// are never pushed to the drawable by the callbacks. The drawable keeps its own range until a
    /// different value is set.
    /// </summary>
    public static readonly BindableProperty MinValueProperty = BindableProperty.Create(
        propertyName: nameof(MinValue),
        returnType: typeof(float),
        declaringType: typeof(SemiCircularGaugeWidget),
        defaultValue: 0f, // Default min value 0%.
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnMinValueChanged
    );

    public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(
        propertyName: nameof(MaxValue),
        returnType: typeof(float),
        declaringType: typeof(SemiCircularGaugeWidget),
        defaultValue: 100f, // Default max value 100%.
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnMaxValueChanged
    );

    private static void OnMetricNameChanged(BindableObject bindable, object oldVal, object newVal)
    {
        var widget = (SemiCircularGaugeWidget)bindable;
        // The type pattern skips the update when the view is null or holds another drawable type,
        // and in that case the value never reaches the drawable.
        if (widget.mainGraphicsView?.Drawable is SemiCircularGaugeDrawable drawable)
        {
            // A null name is passed on as an empty string.
            drawable.MetricName = newVal as string ?? "";
            widget.mainGraphicsView.Invalidate(); // Trigger redraw
        }
    }

    private static void OnMetricValueChanged(BindableObject bindable, object oldVal, object newVal)
    {
        var widget = (SemiCircularGaugeWidget)bindable;
        if (widget.mainGraphicsView?.Drawable is SemiCircularGaugeDrawable drawable)
        {
            // A null value becomes "0", and it is handed over as text, not as a number.
            var stringVal = newVal as string ?? "0";
            drawable.Value = stringVal;
            widget.mainGraphicsView.Invalidate(); // Trigger redraw
        }
    }

    private static void OnIsInvertedMetricChanged(BindableObject bindable, object oldVal, object newVal)
    {
        var widget = (SemiCircularGaugeWidget)bindable;
        if (widget.mainGraphicsView?.Drawable is SemiCircularGaugeDrawable drawable)
        {
            drawable.IsInvertedMetric = (bool?)newVal ?? false;
            widget.mainGraphicsView.Invalidate(); // Trigger redraw
        }
    }
    private static void OnThresholdsChanged(BindableObject bindable, object oldVal, object newVal)
    {
        var widget = (SemiCircularGaugeWidget)bindable;
        if (widget.mainGraphicsView?.Drawable is SemiCircularGaugeDrawable drawable)
        {
            // Convert the comma-separated string to an array of floats
            var thresholdStrings = (newVal as string ?? "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // The split is on commas and spaces with empty entries removed, so "30, 70" yields two
            // entries. An entry that float.TryParse rejects becomes 0, so "30,x,70" gives [30, 0,
            // 70]. Parsing uses the current culture.
            var thresholds = thresholdStrings.Select(p => float.TryParse(p, out float result) ? result : 0).ToArray();

            drawable.Thresholds = thresholds;
            widget.mainGraphicsView.Invalidate(); // Trigger redraw
        }
    }

    private static void OnMinValueChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var widget = (SemiCircularGaugeWidget)bindable;
        // Unboxing is direct, so the bound value must be a float. Another numeric type, such as a
        // double, would throw.
        float oldMinValue = (float)oldValue;
        float newMinValue = (float)newValue;
        
        // float.Epsilon is the smallest positive float, so in practice only an equal value skips
        // the update.
        if (Math.Abs(oldMinValue - newMinValue) > float.Epsilon)
        {
            var drawable = widget.mainGraphicsView?.Drawable as SemiCircularGaugeDrawable;
            drawable.MinValue = newMinValue;
            widget.mainGraphicsView.Invalidate();
        }
    }

    private static void OnMaxValueChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var widget = (SemiCircularGaugeWidget)bindable;
        float oldMaxValue = (float)oldValue;
        float newMaxValue = (float)newValue;
        
        // Same equality guard as the minimum. A new maximum is written and redrawn only when it
        // actually differs.
        if (Math.Abs(oldMaxValue - newMaxValue) > float.Epsilon)
        {
            var drawable = widget.mainGraphicsView?.Drawable as SemiCircularGaugeDrawable;
            drawable.MaxValue = newMaxValue;
            widget.mainGraphicsView.Invalidate();
        }
    }
    /// <summary>
    /// The getter returns the last value assigned through this property, not one read back from the
    /// drawable. Before any assignment it returns the field's default.
    /// </summary>
    public Color BgColor
    {
        get => _Background;
        set
        {
            // The field is stored first, then the drawable gets the color and the view is
            // invalidated. Assigning it before the constructor has installed a drawable would fail
            // the cast.
            _Background = value;
            ((SemiCircularGaugeDrawable)mainGraphicsView.Drawable).BackgroundColor = value;
            mainGraphicsView.Invalidate();
        }
    }
    public Color FgColor
    {
        get => _Foreground;
        set
        {
            _Foreground = value;
            ((SemiCircularGaugeDrawable)mainGraphicsView.Drawable).ForegroundColor = value;
            mainGraphicsView.Invalidate();
        }
    }

    /// <summary>
    /// Backing fields used only by BgColor and FgColor, and they are not bindable properties.
    /// </summary>
    private Color _Background;
    private Color _Foreground;
    /// <summary>
    /// The drawable must exist before any bound value arrives, or the changed callbacks have
    /// nothing to write to.
    /// </summary>
    public SemiCircularGaugeWidget()
    {
        InitializeComponent();

        // Check if the Drawable is set
        if (mainGraphicsView.Drawable == null)
        {
            // A drawable declared in XAML is kept. Only when none is set is a fresh one created as
            // the target for the callbacks.
            mainGraphicsView.Drawable = new SemiCircularGaugeDrawable();
        }
        else
        {
            // When XAML supplied the drawable, the view is invalidated so it draws with that
            // drawable's current settings.
            mainGraphicsView.Invalidate();
        }
    }

    
}
