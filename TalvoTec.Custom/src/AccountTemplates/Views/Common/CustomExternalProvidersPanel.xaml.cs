/*
 * Shows a panel of external sign-in options and reports which provider a user signed in with. Each
 * tap handler awaits App.CurrentPlatform.AuthenticateViaThirdParty with a provider name and stores
 * the result in res. On a non-null result it sets SelectedLoginProvider, whose setter raises
 * ExternalProviderUpdated with that provider and result. The three visibility methods only show or
 * hide mainGrid.
 */
using Microsoft.Maui.Authentication;
using ModelsSharedProject.DataModels.Custom.Enums;
using TalvoTec;
using Microsoft.Maui.ApplicationModel;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomExternalProvidersPanel : ContentView
{
    #region Events
    /// <summary>
    /// Subscribers receive an ExternalProviderDetails as the sender argument, not this panel, and
    /// null event args.
    /// </summary>
    public event EventHandler ExternalProviderUpdated;
    #endregion

    #region Fields
    private ExternalLoginProviders? _provider;
    /// <summary>
    /// Holds the latest authentication result; the setter reads it, so handlers assign it before
    /// setting the provider.
    /// </summary>
    WebAuthenticatorResult res;
    #endregion

    #region Properties
    public ExternalLoginProviders? SelectedLoginProvider
    {
        get => _provider;
        // Raises the event on every assignment, even when the value is unchanged.
        set
        {
            _provider = value;

            var extDetails = new ExternalProviderDetails() { LoginProvider = SelectedLoginProvider, AuthenticationResult = res };

            ExternalProviderUpdated?.Invoke(extDetails, null);

        }
    }
    #endregion

    #region Contructors
    public CustomExternalProvidersPanel()
	{
		InitializeComponent();
	}
    #endregion

    #region Methods

    public void UpdateDisplay(bool shouldDisplay)
    {
        mainGrid.IsVisible = shouldDisplay;
    }


    public void FreezeUI()
    {
        mainGrid.IsVisible = false;
    }

    public void UnFreezeUI()
    {
        mainGrid.IsVisible = true;
    }
    #endregion

    #region Events Handlers


    private async void Google_Tapped(object sender, TappedEventArgs e)
    {
        res = await App.CurrentPlatform.AuthenticateViaThirdParty("Google");

        // A null result leaves the provider unchanged and raises no event.
        if (res != null)
            SelectedLoginProvider = ExternalLoginProviders.Google;
    }

    private async void microsoft_Tapped(object sender, TappedEventArgs e)
    {
        res = await App.CurrentPlatform.AuthenticateViaThirdParty("Microsoft");

        if (res != null)
            SelectedLoginProvider = ExternalLoginProviders.Microsoft;
    }

    private async void facebook_Tapped(object sender, TappedEventArgs e)
    {
        res = await App.CurrentPlatform.AuthenticateViaThirdParty("Facebook");

        if (res != null)
            SelectedLoginProvider = ExternalLoginProviders.Facebook;
    }

    private async void twitter_Tapped(object sender, TappedEventArgs e)
    {
        res = await App.CurrentPlatform.AuthenticateViaThirdParty("Twitter");

        if (res != null)
            SelectedLoginProvider = ExternalLoginProviders.Twitter;
    }

    private async void apple_Tapped(object sender, TappedEventArgs e)
    {
        // The Apple flow is queued on the main thread; this handler returns without waiting for
        // it.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            res = await App.CurrentPlatform.AuthenticateViaThirdParty("Apple");

            if (res != null)
                SelectedLoginProvider = ExternalLoginProviders.Apple;
        });

    }
    #endregion
}
