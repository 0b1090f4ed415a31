/*
 * Popup page with a single picker of strings. It closes itself once a real item is chosen or the
 * button is pressed, then raises Popped with the result. The placeholder takes index 0, so every
 * reported index is shifted down by one, and -1 means the button was used instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomPickerPopupPage : ContentPage
{
    public event EventHandler? Popped;
    
    private List<string> localItems = new List<string>();
    
	public CustomPickerPopupPage(List<string> items, string title, string placeholder)
	{
		InitializeComponent();
        localItems.Add(placeholder);
        localItems.AddRange(items);
        mainPickerLabel.Text = title;
        mainPicker.ItemsSource = localItems;
        // Starting on the placeholder means the initial selection is not taken as a choice.
        mainPicker.SelectedIndex = 0;
    }

    public int SelectedIndex { get; set; }
    public string? SelectedItem { get; set; }

    private async void mainPicker_SelectionChanged(object sender, EventArgs e)
    {
        // Index 0 is the placeholder and -1 means nothing is selected; both return early so the
        // page stays open.
        if (mainPicker.SelectedIndex <= 0)
        {
            return;
        }

        // Example: with a placeholder plus items A and B, picking B gives picker index 2, which is
        // stored as 1, the position of B in the caller's list.
        SelectedIndex = mainPicker.SelectedIndex - 1;
        SelectedItem = mainPicker.SelectedItem.ToString();
        
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            await Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            await Shell.Current.Navigation.PopAsync();
        }

        // Raised only after the pop completes. The index is passed as the sender and the arguments
        // are null.
        if (Popped != null)
        {
            Popped(SelectedIndex, null);
        }
    }

    private async void Button_Clicked(object sender, EventArgs e)
    {
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            await Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            await Shell.Current.Navigation.PopAsync();
        }
        
        if (Popped != null)
        {
            // -1 tells subscribers nothing was chosen; SelectedIndex and SelectedItem keep their
            // previous values.
            Popped(-1, null);
        }
    }
}
