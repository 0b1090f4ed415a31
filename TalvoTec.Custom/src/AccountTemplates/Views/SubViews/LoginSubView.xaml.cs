/*
 * Login form sub-view that validates its username and password entries, strips spaces from entries
 * when they lose focus, and opens the recovery page from the forgot-password tap. CheckForError
 * shows an alert on the page it is given and returns true at the first empty field, so callers go
 * on only when it returns false.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class LoginSubView : ContentView
{
    public LoginSubView()
    {
        InitializeComponent();
    }


    public async Task<bool> CheckForError(Page DisplayHelper)
    {
        if (string.IsNullOrEmpty(LoginUserNameEntry.Text))
        {
            await DisplayHelper.DisplayAlert("Input Error.", "Please enter a valid username or email address.", "OK");
            // The username is checked first, so when both fields are empty only one alert appears.
            return true;
        }
        if (string.IsNullOrEmpty(LoginPasswordEntry.Text))
        {
            await DisplayHelper.DisplayAlert("Input Error.", "Please enter a valid password.", "OK");
            return true;
        }
        return false; // no error
    }





    public void Entry_Unfocused(object sender, FocusEventArgs e)
    {
        // Null text becomes empty, so the Replace below never runs on null; otherwise every space
        // is removed, so "a b" becomes "ab".
        if((sender as Entry).Text == null)
        {
            (sender as Entry).Text = "";
            return;
        }
        (sender as Entry).Text = (sender as Entry).Text.Replace(" ", "");
    }

    /// <summary>
    /// Opens account recovery (username by e-mail, or a PIN and a new password).
    /// </summary>
    private async void ForgotPasswordTapped(object? sender, TappedEventArgs e)
    {
        await Shell.Current.Navigation.PushAsync(new TalvoTec.Custom.Pages.StoryBoards.LoginRecoveryStoryBoard());
    }
}
