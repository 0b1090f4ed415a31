/*
 * A MAUI content view whose layout comes from its XAML markup, which the constructor loads.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews.FeeVouchers;

public partial class FeeVoucherItemSubView : ContentView
{
    public FeeVoucherItemSubView()
    {
        // Builds the XAML-declared elements; named elements exist only after this call.
        InitializeComponent();
    }

   

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }
}
