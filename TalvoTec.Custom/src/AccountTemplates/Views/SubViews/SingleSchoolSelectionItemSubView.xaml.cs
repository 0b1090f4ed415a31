/*
 * Code-behind for a tappable list item: a tap marks the list entry attached to the tapped grid as
 * selected.
 */
using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class SingleSchoolSelectionItemSubView : ContentView
{
	public SingleSchoolSelectionItemSubView()
	{
		InitializeComponent();
	}

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
	{
		// The entry is marked selected only after the awaited sponge animation finishes.
		await Helpers.Animator.SpongeEffect(sender);
		((sender as Views.Common.CustomGrid).AttachedListAppViewModel as ListItemDTO).IsSelected = true;
	}
}
