
/*
 * Content view whose constructor builds its layout from the paired XAML markup.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class ClassTestItemSubView : ContentView
{
	public ClassTestItemSubView()
	{
		InitializeComponent();
	}

	private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
	{
	}
}
