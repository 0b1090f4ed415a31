/*
 * A base page that lists selectable items, fetched by a subclass, and reports which ones the user
 * picked. LoadModels awaits GetActualModelsAsListItems, hooks each item's change event, then binds
 * the items through AllModels to the list view and the search entry. Until LoadModels has run,
 * SelectedModelIds returns null and the select-all handler does nothing. Selection state lives on
 * the items themselves. Confirm raises ModelsSelected so listeners can read SelectedModelIds, then
 * pops the page off the modal or the normal stack.
 */
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.ViewModels;
using Plugin.Maui.Audio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using MetadataExtractor.Formats.Exif;

namespace TalvoTec.Custom.Pages.SubPages;

public partial class GenericModelSelectionPage : ContentPage
{
    protected int _modelId, _branchId;   //i do not use _branchId but might be needed if required for some other future functionality.
    protected string _role;
    private CustomSearchEntry<ListItemDTO> customSearchEntry;
    public event EventHandler ModelsSelected;
    public ObservableCollection<ListItemDTO> AllModels { get; set; }
    /// <summary>
    /// Returns null when nothing is loaded or nothing is selected. Otherwise it joins the selected
    /// ids with '#', so selected ids 3 and 7 give "3#7".
    /// </summary>
    public string SelectedModelIds
    {
        get
        {
            if (AllModels == null || AllModels.Where(g => g.IsSelected).Count() == 0)
                return null;
            return string.Join("#", AllModels.Where(g => g.IsSelected).Select(g => g.ModelId.ToString()).ToList());
        }
    }
    public bool SelectAllModels { get; set; }
    private bool _SingleSelectionOnly;      //select all panel will be hidden and only one item stays selected at a time
    public bool SingleSelectionOnly
    {
        get => _SingleSelectionOnly;
        set
        {
            // Besides raising the change notice, the setter toggles the select-all panel, so it
            // needs InitializeComponent to have already created that panel.
            _SingleSelectionOnly = value;
            this.OnPropertyChanged(nameof(SingleSelectionOnly));
            SelectAllModelsHorizontalStackPanel.IsVisible = !value;
        }
    }

    public GenericModelSelectionPage(int modelId, int branchId, string role)
    {
        InitializeComponent();

        _modelId = modelId;
        _branchId = branchId;
        _role = role;

        // The back image is shown only when the page sits on the modal stack, which matches
        // BackImage_Tapped popping a modal.
        this.NavigatedTo += ModelSelectionPage_NavigatedTo;
        Header.IsVisible = false;
    }

    /// <summary>
    /// A later SingleSelectionOnly = false makes the select-all panel visible again.
    /// </summary>
    protected void HideGradeSelectOptionPanels()
    {
        ShowSelectedModelsHorizontalStackPanel.IsVisible = false;
        SelectAllModelsHorizontalStackPanel.IsVisible = false;
    }
    protected void ModelSelectionPage_NavigatedTo(object sender, NavigatedToEventArgs e)
    {
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            BackImage.IsVisible = true;
        }
    }

    /// <summary>
    /// The base returns null, so LoadModels stops the spinner and binds nothing unless a subclass
    /// overrides this.
    /// </summary>
    protected virtual Task<List<ListItemDTO>> GetActualModelsAsListItems()
    {
        return null;
    }

    public async Task LoadModels(bool clearSelectedStatusInitially)
    {
        mainActivityIndicator.IsRunning = true;

        var models = await GetActualModelsAsListItems();

        mainActivityIndicator.IsRunning = false;

        if (models == null)
            return;

        if (clearSelectedStatusInitially)
            this.ClearSelectedStatus(models);
        // Handlers are attached before the items are wrapped, so selection changes from the list
        // reach Item_IsSelectedChanged.
        this.SubscribeToSelectedEvent(models);
        this.AllModels = new ObservableCollection<ListItemDTO>(models);
        ModelsListView.ItemsSource = this.AllModels;
        this.customSearchEntry = new CustomSearchEntry<ListItemDTO>(this.mainSearchEntry, this.AllModels);
    }
    private void SubscribeToSelectedEvent(List<ListItemDTO> items)
    {
        foreach (var item in items)
            item.IsSelectedChanged += Item_IsSelectedChanged;
    }
    /// <summary>
    /// Acts only in single-selection mode. It ignores the value e, so any change on an item clears
    /// every other item.
    /// </summary>
    protected virtual void Item_IsSelectedChanged(object sender, bool e)
    {
        if (!this.SingleSelectionOnly)
            return;
        var thisItem = sender as ListItemDTO;
        foreach (var itemToMakeUnselect in this.AllModels.Where(m => m != thisItem))
            itemToMakeUnselect.IsSelected = false;
    }
    private void ClearSelectedStatus(List<ListItemDTO> allModels)
    {
        foreach (var model in allModels)
            model.IsSelected = false;
    }
    protected async void ConfirmClicked(object sender, EventArgs e)
    {
        // Sender and args are null. Listeners get the result from SelectedModelIds instead.
        if (this.ModelsSelected != null)
            this.ModelsSelected.Invoke(null, null);
        if (Shell.Current.Navigation.ModalStack.Contains(this))
            await Shell.Current.Navigation.PopModalAsync();
        else
            await Shell.Current.Navigation.PopAsync();
    }
    protected async void BackImage_Tapped(object sender, TappedEventArgs e)
    {
        await Shell.Current.Navigation.PopModalAsync();
    }
    /// <summary>
    /// Pushes the checkbox state onto every loaded item and mirrors it into SelectAllModels.
    /// </summary>
    protected void SelectAllModelsCheckChanged(object sender, CheckedChangedEventArgs e)
    {
        if (this.AllModels == null)
            return;
        if (this.SelectAllModelsCheckBox.IsChecked)
        {
            foreach (var item in this.AllModels)
                item.IsSelected = true;
            this.SelectAllModels = true;
        }
        else
        {
            foreach (var item in this.AllModels)
                item.IsSelected = false;
            this.SelectAllModels = false;
        }
    }
    protected void ShowSelectedModelsCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        => this.customSearchEntry?.ShowAllOrSelectedItems(this.ShowSelectedModelsCheckBox.IsChecked);

    protected override bool OnBackButtonPressed()
    {
        return base.OnBackButtonPressed();
    }
}
