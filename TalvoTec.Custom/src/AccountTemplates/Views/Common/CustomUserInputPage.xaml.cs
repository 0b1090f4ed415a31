/*
 * A page for editing one text. Saving raises PagePopped with the edited text as the sender and
 * then closes the page. Discarding puts the starting text back first.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomUserInputPage : ContentPage
{
    private string OriginalMessage;

    public CustomUserInputPage(string title, string originalMessage)
    {
        InitializeComponent();
        titleLabel.Text = title;
        OriginalMessage = originalMessage;
        detailsEditor.Text = OriginalMessage;
    }
    public event EventHandler PagePopped;

    private async void SaveClicked(object sender, EventArgs e)
    {
        if (PagePopped != null)
        {
            // The edited text travels in the sender argument, and the event args are null.
            PagePopped(detailsEditor.Text, null);
        }
        // The page is popped from whichever stack holds it, so it closes whether it was shown as a
        // modal or pushed.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            await Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            await Shell.Current.Navigation.PopAsync();
        }
    }

    private void DiscardButton_Clicked(object sender, TappedEventArgs e)
    {
        // Discard reuses the save path, so subscribers receive the original text.
        detailsEditor.Text = OriginalMessage;
        SaveClicked(null, null);
    }
}
