/*
 * Code-behind for a MAUI content view whose layout is defined in XAML.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentSelectionItemSubView : global::Microsoft.Maui.Controls.ContentView {
	
	public StudentSelectionItemSubView() {
		// Loads the XAML layout; named elements are unavailable before this call.
		InitializeComponent();
		
	}
	
}
