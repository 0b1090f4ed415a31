/*
 * MAUI ContentView code-behind adding no logic; its constructor just builds the XAML-declared
 * layout.
 */
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews.FeeVouchers;

public partial class FeeVoucherGradeSelectionPrintingItemSubView : ContentView
{
	public FeeVoucherGradeSelectionPrintingItemSubView()
	{
		InitializeComponent();
	}
}
