/*
 * Code-behind for a MAUI ContentView whose constructor only loads its XAML layout through
 * InitializeComponent.
 */
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews.FeeVouchers;

public partial class FeeVoucherGradeSelectionPrintingHeaderView : ContentView
{
	public FeeVoucherGradeSelectionPrintingHeaderView()
	{
		InitializeComponent();
	}
}
