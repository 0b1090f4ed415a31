/*
 * Backs a registration form with user name, password and confirm-password entries. The owning page
 * awaits CheckForError before registering; it shows one alert on the supplied page and reports
 * whether input was rejected. Entries drop spaces on unfocus, and taps on an info image are passed
 * on through InfoImageTappedEvent.
 */
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Helpers;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class RegistrationSubView : ContentView
{
	public RegistrationSubView()
	{
		InitializeComponent();
	}

    /// <summary>
    /// Returns true once an alert has been shown and false only when every check passes; checks
    /// stop at the first failure.
    /// </summary>
    public async Task<Boolean> CheckForError(Page DisplayHelper)
    {
        //validate for regex
        if (string.IsNullOrEmpty(RegistrationUserNameEntry.Text) || !AppHelper.IsValidPhoneNumberOrEmail(RegistrationUserNameEntry.Text))
        {
            //handle error
            await DisplayHelper.DisplayAlert("Input Error.", "Please enter a valid mobile number or email address.", "OK");
            return true;
        }
        if (string.IsNullOrEmpty(RegistrationPasswordEntry.Text) || RegistrationPasswordEntry.Text.Length < AppConfig.MinUserPasswordLength)
        {
            await DisplayHelper.DisplayAlert("Input Error.", "Please enter a valid password (at least 6 characters).", "OK");
            return true;
        }
        //confirm password
        if (RegistrationPasswordEntry.Text != RegistrationConfirmPasswordEntry.Text)
        {
            //handle error
            await DisplayHelper.DisplayAlert("Input Error.", "Passwords don't match. Please make sure you enter the same password in both entries.", "OK");
            return true;
        }
        return false;
    }

    public void Entry_Unfocused(object sender, FocusEventArgs e)
    {
        if ((sender as Entry).Text == null) { (sender as Entry).Text = ""; return; }
        (sender as Entry).Text = (sender as Entry).Text.Replace(" ", "");
    }

    private void InfoImageTapped(object sender, EventArgs e)
    {
        // Without subscribers the tap is ignored.
        if (InfoImageTappedEvent != null)
        {
            InfoImageTappedEvent(sender, e);
        }
    }
    public event EventHandler<EventArgs> InfoImageTappedEvent;

}
