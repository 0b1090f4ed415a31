/*
 * Code-behind for another MAUI content view that just loads its XAML layout when constructed.
 */
using System.CodeDom.Compiler;
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

	public partial class IndividualModelStatusHeaderView : global::Microsoft.Maui.Controls.ContentView
	{
		
		public IndividualModelStatusHeaderView()
		{
			InitializeComponent();
		}
	}
