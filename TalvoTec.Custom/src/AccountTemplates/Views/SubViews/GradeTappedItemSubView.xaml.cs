/*
 * Code-behind for a MAUI content view; its constructor only builds the XAML-declared layout.
 */
using System.CodeDom.Compiler;
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

	public partial class GradeTappedItemSubView : global::Microsoft.Maui.Controls.ContentView
	{
		
		public GradeTappedItemSubView()
		{
			InitializeComponent();
		}
	}
