/*
 * Code-behind for a ContentView whose constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using TalvoTec;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews.FeeVouchers
{
    public partial class FeeVoucherStudentSelectionPrintingItemSubView : ContentView
    {
        public FeeVoucherStudentSelectionPrintingItemSubView()
        {
            InitializeComponent();
        }
    }
}
