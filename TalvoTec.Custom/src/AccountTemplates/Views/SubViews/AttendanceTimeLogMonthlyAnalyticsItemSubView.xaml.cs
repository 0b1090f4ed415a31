/*
 * MAUI content view for one monthly attendance log item, exposing through IHtmlDisplayEntity the
 * AttendanceInfoViewModel property names to show as HTML columns.
 */
using Microsoft.Maui.Controls.Shapes;
using ModelsSharedProject.DataModels.Interfaces;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class AttendanceTimeLogMonthlyAnalyticsItemSubView : ContentView, IHtmlDisplayEntity
{
    private AttendanceInfoViewModel ViewModel;

    // - - - - - - - - - - Initialization - - - - - - - - - - 

    public List<string> HtmlColumns { get; set; }

    public AttendanceTimeLogMonthlyAnalyticsItemSubView()
    {
        InitializeComponent();

        // Built with nameof so the names follow any property rename; the list order sets the
        // column order: date, entry, exit, status.
        HtmlColumns =
        [
            nameof(AttendanceInfoViewModel.DateTime),
            nameof(AttendanceInfoViewModel.EntryTime),
            nameof(AttendanceInfoViewModel.ExitTime),
            nameof(AttendanceInfoViewModel.AttendanceStatus)
        ];
    }
}
