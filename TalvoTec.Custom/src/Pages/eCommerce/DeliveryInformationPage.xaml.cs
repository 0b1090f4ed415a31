using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Custom.Pages.eCommerce;

public partial class DeliveryInformationPage : ContentPage
{
    private UserDetailsDto UserDetailsDto { get; set; }

    public DeliveryInformationPage(UserDetailsDto userDetails)
    {
        InitializeComponent();

        UserDetailsDto = userDetails;
        // The page edits this same DTO through two-way bindings, so the caller sees the entered
        // values after the page closes.
        BindingContext = UserDetailsDto;

        if (UserDetailsDto.IsReadOnly)
        {
            // Read-only mode hides the confirm button, leaving no way to submit.
            SubmitButton.IsVisible = false;
        }
    }

    private async void ConfirmDetailsButton_Clicked(object sender, EventArgs e)
    {
        // Check to see if model is valid, ie. all fields are filled
        if (!UserDetailsDto.IsModelValid())
        {
            await DisplayAlert("Missing Information", "Please ensure that all fields are correctly filled.", "Ok");
            return;
        }

        // Check if this page is presented modally
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            // If it's a modal page, pop it modally
            await Shell.Current.Navigation.PopModalAsync();
            return;
        }

        // Otherwise pop it from the navigation stack
        await Shell.Current.Navigation.PopAsync();
    }

    /// <summary>
    /// Swallows taps while the blocker layer is visible so the fields underneath can't be used.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Intentionally left empty
    }
}
