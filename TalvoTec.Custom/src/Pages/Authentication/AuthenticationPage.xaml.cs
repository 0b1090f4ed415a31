/*
 * Sends a one-time code by SMS to the number typed in MobileNumberEntry through
 * AuthenticationHelper.SendOtpViaSmsOrEmail. Alerts and the busy indicator go through
 * DisplayHelper and ActivityIndicatorHelper, which start as this page and its own indicator. When
 * the send reports success, the number is copied into AuthenticationParameters if one was given,
 * OTPVerified is set and OTPVerificationEvent is raised.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using System.Net.Http.Json;


namespace TalvoTec.Custom.Pages.Authentication;

[XamlCompilation(XamlCompilationOptions.Skip)]
public partial class AuthenticationPage : ContentPage, IStandAloneAndStoryBoardPage
{

    public Page DisplayHelper { get; set; }
    public ActivityIndicator ActivityIndicatorHelper { get; set; }

    public AuthenticationParameters AuthenticationParameters { get; set; }
    
    protected bool OTPVerified = false;

    public event EventHandler OTPVerificationEvent;
    public AuthenticationPage(AuthenticationParameters authenticationParameters = null)
    {
        InitializeComponent();
        // Public setters let a hosting page take over alerts and the busy indicator after
        // construction.
        this.DisplayHelper = this;
        this.ActivityIndicatorHelper = this.mainActivityIndicator;

        this.AuthenticationParameters = authenticationParameters;
    }
  
    protected virtual async void SendOTPButtonClicked(object sender, EventArgs e)
    {
        await Animator.SpongeEffect(sender, AnimationSpeed.Fast, 0.8);

        // The channel is fixed to "Sms" and the entry text is passed on unchecked.
        var success = await AuthenticationHelper.SendOtpViaSmsOrEmail(DisplayHelper, ActivityIndicatorHelper, "Sms", MobileNumberEntry.Text);

        this.CheckUpdateAndRaiseOTPEvent(success);
    }

    protected void OTPEntry_TextChanged(object sender, TextChangedEventArgs e)
    {

    }

    protected void CheckUpdateAndRaiseOTPEvent(bool res)
    {
        // A failed send changes nothing, so OTPVerified stays as it was.
        if (res)
        {
            if (this.AuthenticationParameters != null)
            {
                this.AuthenticationParameters.MobileNumber = MobileNumberEntry.Text;
            }

            this.OTPVerified = true;

            // Subscribers get null for both sender and args.
            if (OTPVerificationEvent != null)
                OTPVerificationEvent(null, null);
        }
    }
}
