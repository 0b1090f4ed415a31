/*
 * Code-behind for a content view whose constructor only loads the layout declared in its XAML.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews.FeeVouchers;

public partial class FeeVoucherGradeSelectionHeaderView : ContentView
{
    public FeeVoucherGradeSelectionHeaderView()
    {
        InitializeComponent();
    }
}
