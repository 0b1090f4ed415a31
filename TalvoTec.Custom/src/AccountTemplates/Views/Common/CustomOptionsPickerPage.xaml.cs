/*
 * Base page for a grid of tappable images. The constructor loads the XAML layout and then lets the
 * subclass set up its buttons. Subclasses override the per-image tap handlers and can report a
 * choice through RaiseLocationPickedEvent. The exit label closes the page whether it was shown
 * modally or pushed onto the navigation stack.
 */
using System;
using System.Linq;
using TalvoTec.Custom.AccountTemplates.Interfaces;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public abstract partial class CustomOptionsPickerPage : ContentPage, IPopupPage
{
    public event EventHandler? LocationPicked;
    
	public CustomOptionsPickerPage()
	{
		InitializeComponent();
        // Runs after InitializeComponent, so overrides can use the XAML elements. Because it is
        // called from the base constructor, it runs before the subclass's own constructor body.
        InitializeButtons();
    }

    protected async void RaiseLocationPickedEvent(string fileType)
    {
        if (LocationPicked != null)
        {
            // The file type string is passed as the sender and the arguments are null, so
            // subscribers must read the value from the sender.
            LocationPicked(fileType, null);
        }
    }

    protected virtual void Image00_Tapped(object sender, EventArgs e) { }

    protected virtual void Image01_Tapped(object sender, EventArgs e) { }

    protected virtual void Image10_Tapped(object sender, EventArgs e) { }

    protected virtual void Image11_Tapped(object sender, EventArgs e) { }
    
    protected virtual void Image20_Tapped(object sender, EventArgs e) { }
    
    protected virtual void Image21_Tapped(object sender, EventArgs e) { }
    
    protected void ExitLabel_Tapped(object sender, TappedEventArgs e)
    {
        // Checks the modal stack so the page is removed from the stack it was actually shown on.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            Shell.Current.Navigation.PopAsync();
        }

    }

    protected override bool OnBackButtonPressed()
    {
        return base.OnBackButtonPressed();
    }

    public abstract void InitializeButtons();
}
