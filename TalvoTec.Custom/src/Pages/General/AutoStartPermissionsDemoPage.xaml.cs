/*
 * Shows a page whose bindings read AppName, and on a tap closes itself from the navigation stack
 * that holds it before raising NextStepSelected so a listener can go on to the next step.
 */
using System;

namespace TalvoTec.Custom.Pages.General;

public partial class AutoStartPermissionsDemoPage : ContentPage
{
    public string AppName { get; set; } = ModelsSharedProject.AppConfig.AppDisplayName;
    public event EventHandler? NextStepSelected;

    public AutoStartPermissionsDemoPage()
    {
        InitializeComponent();
        // Binding to the page itself lets the XAML read AppName directly.
        BindingContext = this;
    }

    private async void NextTapped(object sender, TappedEventArgs e)
    {
        // A page shown modally must be popped from the modal stack, otherwise from the regular
        // one.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            await Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            await Shell.Current.Navigation.PopAsync();
        }

        // Raised only after the pop finishes, with null sender and arguments.
        NextStepSelected?.Invoke(null, null!);
    }

    protected override bool OnBackButtonPressed()
    {
        return false;
    }
}
