/*
 * MAUI content view code-behind whose constructor builds the controls declared in its paired XAML.
 */
using TalvoTec.Custom.Converters.IndividualModelStatus;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class IndividualModelStatusItemSubView : ContentView
{
	public IndividualModelStatusItemSubView()
	{
		InitializeComponent();
	}
}
