/*
 * Shows the home page list by binding its list view to a collection that starts with two empty
 * placeholder items.
 */
using TalvoTec.Custom.AccountTemplates.ViewModels;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.Pages;

public partial class HomePage : ContentPage
{
    public ObservableCollection <ListInfoAppViewModel> Model { get; set; } = new()
    {
        new() ,//Dummy for student favorites
        new()// Dummy for children attendance,
    };
    public HomePage()
    {
        InitializeComponent();

        // The binding is set after InitializeComponent, because the list view field exists only
        // once that call has run.
        mainCustomListView.ItemsSource = Model;
    }
}
