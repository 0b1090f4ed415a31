/*
 * Code-behind for a XAML content view; constructing it only loads the layout defined in markup.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class SubjectResultItemSubView : ContentView
{
    public SubjectResultItemSubView()
    {
        // Builds the XAML element tree, so elements named in the markup are unset until this call
        // runs.
        InitializeComponent();
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
    }
}
