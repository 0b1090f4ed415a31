/*
 * Code-behind for a XAML-defined content view; its constructor loads the view's markup.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews.TimeTable;

public partial class TimeTablePeriodItemView : ContentView
{
    public TimeTablePeriodItemView()
    {
        InitializeComponent();
    }
}
