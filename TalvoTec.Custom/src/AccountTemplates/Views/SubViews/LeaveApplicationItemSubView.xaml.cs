/*
 * MAUI content view code-behind; the constructor builds its XAML controls, and a handler method is
 * declared for tap gesture events.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class LeaveApplicationItemSubView : ContentView
{
	public LeaveApplicationItemSubView()
	{
		InitializeComponent();
	}

	void TapGestureRecognizer_Tapped(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
	{

	}
}
