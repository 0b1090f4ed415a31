/*
 * Builds the template for branch summary gauges. Each templated item gets its own semicircular
 * gauge, whose metric, thresholds, range and inversion follow that item's properties, and a tap on
 * the gauge goes to Gauge_Tapped.
 */
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.AccountTemplates.Views.SubViews.Widgets;

namespace TalvoTec.Custom.Pages.Home.Dashboards.Branches;

public partial class BranchSummaryHomePage : ContentPage, INotificationStatusHomePage, IFreezableView, IHomePage {
    /// <summary>
    /// The factory runs once per item, so each gauge has its own widget and tap recognizer.
    /// </summary>
    private DataTemplate CreateGaugeTemplate() => new DataTemplate(() => {
        var gauge = new SemiCircularGaugeWidget {
            ZIndex = 1000,
            FgColor = Colors.Green,
            Margin = new Thickness(0, 0, 0, 0)
        };
        // With no Source set, these paths resolve against the gauge's BindingContext, the
        // templated item. TwoWay writes widget-side changes back to that item.
        gauge.SetBinding(SemiCircularGaugeWidget.MetricNameProperty, new Binding("MetricName", BindingMode.TwoWay));
        gauge.SetBinding(SemiCircularGaugeWidget.MetricValueProperty, new Binding("MetricValue", BindingMode.TwoWay));
        gauge.SetBinding(SemiCircularGaugeWidget.ThresholdsProperty, new Binding("Thresholds", BindingMode.TwoWay));
        gauge.SetBinding(SemiCircularGaugeWidget.IsInvertedMetricProperty, new Binding("IsInvertedMetric", BindingMode.TwoWay));
        gauge.SetBinding(SemiCircularGaugeWidget.MinValueProperty, new Binding("MinValue", BindingMode.TwoWay));
        gauge.SetBinding(SemiCircularGaugeWidget.MaxValueProperty, new Binding("MaxValue", BindingMode.TwoWay));

        var tap = new TapGestureRecognizer();
        tap.Tapped += Gauge_Tapped;
        gauge.GestureRecognizers.Add(tap);
        return gauge;
    });
}
