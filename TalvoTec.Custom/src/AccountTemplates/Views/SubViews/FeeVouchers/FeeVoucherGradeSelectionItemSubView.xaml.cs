/*
 * Content view code-behind; construction only builds the layout defined in the paired XAML.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews.FeeVouchers;

public partial class FeeVoucherGradeSelectionItemSubView : ContentView
{
	public FeeVoucherGradeSelectionItemSubView()
	{
		InitializeComponent();
	}
}
