using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews.FeeVouchers;

public partial class FeeVoucherStudentSelectionPrintingHeaderView : ContentView
{
	/// <summary>
	/// Column widths in the XAML mirror the student printing row view, so both grids must change
	/// together.
	/// </summary>
	public FeeVoucherStudentSelectionPrintingHeaderView()
	{
		InitializeComponent();
	}
}
