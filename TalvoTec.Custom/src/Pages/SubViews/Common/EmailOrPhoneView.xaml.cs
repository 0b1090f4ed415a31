/*
 * Shows an email address or phone number in a label and, when tapped, copies it through
 * PlatformHelper together with a display name for its contact type. The bindable EmailOrPhone
 * property keeps the label in sync through its changed callback, and the property setter also
 * writes the label directly. ContactType is a plain property, so ContactTypeDisplay is worked out
 * again on every read.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Helpers.PlatformSpecific;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Pages.SubViews.Common;

public partial class EmailOrPhoneView: ContentView
{
    public static readonly BindableProperty EmailOrPhoneProperty =
        BindableProperty.Create("EmailOrPhone", typeof(string), typeof(EmailOrPhoneView), defaultValue: null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnEmailOrPhonePropertyChanged);

    static void OnEmailOrPhonePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        EmailOrPhoneView typedBindable = (EmailOrPhoneView)bindable;
        // A null or non-string value shows as empty text rather than null.
        typedBindable.emailOrPhoneLabel.Text = newValue as string ?? "";
    }
    public string EmailOrPhone
    {
        get => (string)GetValue(EmailOrPhoneProperty);
        set
        {
            SetValue(EmailOrPhoneProperty, value);
            // Writes the label again after SetValue; unlike the callback, this passes a null value
            // through unchanged.
            emailOrPhoneLabel.Text = value;
        }
    }

    public ContactTypes? ContactType { get; set; }
    /// <summary>
    /// Not bindable, so a change to ContactType raises no notification for this value.
    /// </summary>
    public string ContactTypeDisplay => AppEnums.GetDisplayNameFromEnumValue(ContactType);


    public EmailOrPhoneView()
	{
		InitializeComponent();
	}

    private async void EmailOrPhoneNumberTapped(object sender, TappedEventArgs e)
    {
        await PlatformHelper.CopyDetailsAndDisplayConfirmation(EmailOrPhone, ContactTypeDisplay);
    }

    private async void CopyEmailOrPhoneNumberTapped(object sender, TappedEventArgs e)
    {
        // The animation is awaited first, so copying and confirmation start only after the effect
        // finishes.
        await Animator.SpongeEffect(sender);
        await PlatformHelper.CopyDetailsAndDisplayConfirmation(EmailOrPhone, ContactTypeDisplay);
    }
}
