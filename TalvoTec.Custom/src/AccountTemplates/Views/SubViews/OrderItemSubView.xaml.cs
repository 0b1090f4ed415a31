/*
 * Code-behind for a MAUI content view that builds its XAML layout on construction.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.ViewModel;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;
public partial class OrderItemSubView : ContentView
{
	public OrderItemSubView()
	{
		// Named elements from the XAML stay null until this call runs.
		InitializeComponent();
	}

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
		
    }
}
