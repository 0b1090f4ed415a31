/*
 * Code-behind for a XAML content view; its constructor only loads the markup-defined layout.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews.FeeVouchers;

public partial class FeeVoucherStudentSelectionItemSubView : ContentView
{
    public FeeVoucherStudentSelectionItemSubView()
    {
        InitializeComponent();
    }
}
