/*
 * MAUI content view whose constructor loads its XAML-declared layout.
 */
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews.FeeVouchers
{
    public partial class FeeVoucherStudentSelectionHeaderView : ContentView
    {
        public FeeVoucherStudentSelectionHeaderView()
        {
            // Builds the XAML-declared child elements; without this call the view shows nothing.
            this.InitializeComponent();
        }
    }
}
