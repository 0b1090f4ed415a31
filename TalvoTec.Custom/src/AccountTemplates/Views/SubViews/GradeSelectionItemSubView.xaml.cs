/*
 * Code-behind for a grade selection item view that only loads its XAML layout.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class GradeSelectionItemSubView : ContentView
{
	public GradeSelectionItemSubView()
	{
		InitializeComponent();
	}
}
