/*
 * Shows a titled list of items drawn with either a radio-button or a check-box template, chosen by
 * the constructor. Confirming closes the page and then raises OptionsSelectedEvent.
 */
using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomRadioButtonOrCheckBoxOptionsPage : ContentPage
{
    public event EventHandler OptionsSelectedEvent;

    public CustomRadioButtonOrCheckBoxOptionsPage(List<ListItemDTO> subjects, string title, bool isRadioButtonSelection)
    {
        InitializeComponent();

        var dataTemaplateName = "checkBoxDataTemplate";

        if (isRadioButtonSelection)
        {
            dataTemaplateName = "radioButtonDataTemplate";
        }

        mainTitleLabel.Text = title;
        // The key must exist in the page's own Resources.
        SubjectCollection.ItemTemplate = (DataTemplate)Resources[dataTemaplateName];
        SubjectCollection.ItemsSource = subjects;
        
        BackImage.IsVisible = true;
    }

    private async void ConfirmButton_Clicked(object sender, EventArgs e)
    {
        // Checking the modal stack lets one handler close the page whether it was shown modally or
        // pushed.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            await Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            await Shell.Current.Navigation.PopAsync();
        }
        // Raised after the page is popped, with null sender and arguments.
        OptionsSelectedEvent?.Invoke(null, null);
    }
    private async void BackImage_Tapped(object sender, TappedEventArgs e)
    {
        // Back closes the page without raising OptionsSelectedEvent.
        await Shell.Current.Navigation.PopModalAsync();      
    }
}
