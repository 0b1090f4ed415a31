/*
 * Lets the user tick audience options from the list that RolesController supplies, and exposes the
 * ticked roles as one string. On confirm it raises AudienceSelected, then closes itself as a modal
 * or as a pushed page, depending on how it was opened. The back image is only made visible when
 * the page sits on the modal stack.
 */
using TalvoTec.Custom.Pages.Authentication;
using TalvoTec.Custom.ViewModels.Notifications;
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.Pages.SubPages;

public partial class AudienceSelectionPage : ContentPage
{
	public event EventHandler AudienceSelected;

	public string SelectedAudience
	{
		get
		{
			var selectedAudiences = (AudienceCollection.ItemsSource as List<AudienceSelectionViewModel>)
				.Where(a => a.IsSelected);

			// Returns null when nothing is ticked; otherwise the roles are joined with no
			// separator, so roles "A" and "B" give "AB".
			return selectedAudiences.Count() > 0 ? string.Join("", selectedAudiences.Select(a => a.Role)) : null;
		}
	}

	public AudienceSelectionPage()
	{
		InitializeComponent();

		AudienceCollection.ItemsSource = RolesController.GetAllAudienceOptions();

		NavigatedTo += AudienceSelectionPage_NavigatedTo;
	}

	private void AudienceSelectionPage_NavigatedTo(object sender, NavigatedToEventArgs e)
	{
		if (Shell.Current.Navigation.ModalStack.Contains(this))
		{
			BackImage.IsVisible = true;
		}
	}

	private async void ConfirmClicked(object sender, EventArgs e)
	{
		// Fires before the page is popped, so handlers can still read SelectedAudience; sender and
		// args are passed as null.
		AudienceSelected?.Invoke(null, null);

		if (Shell.Current.Navigation.ModalStack.Contains(this))
		{
			await Shell.Current.Navigation.PopModalAsync();
		}
		else
		{
			await Shell.Current.Navigation.PopAsync();
		}
	}

	private async void BackImage_Tapped(object sender, TappedEventArgs e)
	{
		await Shell.Current.Navigation.PopModalAsync();
	}

	protected override bool OnBackButtonPressed()
	{
		return base.OnBackButtonPressed();
	}
}
