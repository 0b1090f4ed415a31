namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

/// <summary>
/// Represents a custom view for displaying attendance information in a calendar format.
/// </summary>
/// <remarks>The <see cref="AttendanceItemSubView"/> class is a MAUI <see cref="View"/> that provides a visual
/// representation of attendance data, including a calendar view and a label indicating presence.  It supports binding
/// to attendance models and view models, enabling dynamic updates to the displayed data.</remarks>
public partial class AttendanceItemSubView : ContentView
{
    public AttendanceItemSubView()
    {
        // Must run before any binding. The XAML bindings expect a BindingContext exposing SelfRef
        // and Model, with Day, Month, DateTime, DisplayLabel, PresentPercentage and
        // StartAnimation.
        InitializeComponent();
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }
}
