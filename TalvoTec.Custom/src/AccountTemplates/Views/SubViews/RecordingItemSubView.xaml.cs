/*
 * Code-behind for a XAML content view; constructing it builds its XAML-defined layout through
 * InitializeComponent.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class RecordingItemSubView : ContentView
{
    public RecordingItemSubView()
    {
        InitializeComponent();
    }
}
