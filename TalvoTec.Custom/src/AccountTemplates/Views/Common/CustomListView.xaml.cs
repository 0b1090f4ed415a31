/*
 * Wraps a collection view (mainListView) with a title label, a search entry, an empty-view text,
 * header and footer rows, and tap-driven selection of ListInfoAppViewModel items. The first items
 * collection assigned is attached to the list and copied into originalList, which then mirrors
 * every add, remove, replace and reset so it always holds the full item set. Searching,
 * ShowSelectedDataOnly and Reset filter originalList and hand the result to
 * AppHelper.RefreshCollection for the shown collection. While that runs, internalFilteringActive
 * keeps the resulting change events out of originalList. Taps flip IsSelected, SelectedItems is
 * updated for the selection mode, Tapped is raised and SelectedItem is cleared.
 */
using Microsoft.Maui.Controls;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.AccountTemplates.Helpers;
using System.Collections.ObjectModel;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.Custom.Interfaces;
using Microsoft.Maui.Layouts;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomListView : CustomCommonView
{
	#region Events
	/// <summary>
	/// Raised after each tap or switch toggle that changes selection, with null event args, before
	/// SelectedItem is cleared.
	/// </summary>
	public event EventHandler<EventArgs> Tapped;
	#endregion

	#region Properties Region

	public double MaxHeightRequest
    {
        get { return mainListView.MaximumHeightRequest; }
        set {
            mainListView.MaximumHeightRequest = value;
            OnPropertyChanged(nameof(MaxHeightRequest));
        }
    }

    public double MinHeightRequest
    {
        get { return mainListView.MinimumHeightRequest; }
        set {
            mainListView.MinimumHeightRequest = value;
            OnPropertyChanged(nameof(MinHeightRequest));
        }
    }

    public double ListHeightRequest
    {
        get { return mainListView.HeightRequest; }
        set
        {
            mainListView.HeightRequest = value;
            OnPropertyChanged(nameof(ListHeightRequest));
        }
    }

    public ObservableCollection<ListInfoAppViewModel> ItemsSource
    {
        get
        {
            return (ObservableCollection<ListInfoAppViewModel>)GetValue(ItemsSourceProperty);
        }
        set
        {
            SetValue(ItemsSourceProperty, value);
            // When the value changes, SetValue has already run OnItemsSourceChanged, which
            // normally subscribes. This branch is reached only when that callback did not
            // subscribe. Once subscribed, later values update the bindable property but the list
            // keeps showing the first collection.
            if (!collectionChangedSubscribed)
            {
                mainListView.ItemsSource = value;
                currentCollection = value;
                (mainListView.ItemsSource as ObservableCollection<ListInfoAppViewModel>).CollectionChanged += CustomListView_CollectionChanged;
                collectionChangedSubscribed = true;
            }
            OnPropertyChanged(nameof(ItemsSource));
        }
    }

    void CustomListView_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Changes made by the filtering in SetItemVisbility are skipped so that originalList keeps
        // the unfiltered set.
        if (!filteringActive)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems.Cast<ListInfoAppViewModel>())
                {
                    originalList.Add(item);
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
            {
                foreach (var item in e.OldItems.Cast<ListInfoAppViewModel>())
                {
                    originalList.Remove(item);
                }
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
                {
                    foreach (var item in e.NewItems.Cast<ListInfoAppViewModel>())
                    {
                        originalList.Add(item);
                    }
                }
            }
            else if(e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                originalList.Clear();
            }
        }
    }

    public SelectionMode SelectionMode
    {
        get
        {
            return (SelectionMode)GetValue(SelectionModeProperty);
        }
        set
        {
            // The property-changed callback of SelectionModeProperty also pushes the value to
            // mainListView, so both paths keep the inner list in step.
            SetValue(SelectionModeProperty, value);
            mainListView.SelectionMode = value;            
            OnPropertyChanged(nameof(SelectionMode));
        }
    }

    public string ListTitle
    {
        get { return mainListViewTitleLabel.Text; }
        set
        {
            mainListViewTitleLabel.Text = value;
            // Only an empty string hides the label. Any other value, null included, leaves it
            // visible.
            if (value == "")
            {
                mainListViewTitleLabel.IsVisible = false;
            }
            else
            {
                mainListViewTitleLabel.IsVisible = true;
            }
            OnPropertyChanged(nameof(ListTitle));
        }
    }

    public string EmptyTitle
    {
        // EmptyView is assigned a plain string by the setter, so ToString returns that text.
        get { return mainListView.EmptyView.ToString(); }
        set
        {
            mainListView.EmptyView = value;
            OnPropertyChanged(nameof(EmptyTitle));
        }
    }

    public bool IsSearchEnabled
    {
        get { return mainSearchEntry.IsVisible; }
        set
        {
            mainSearchEntry.IsVisible = value;
            OnPropertyChanged(nameof(IsSearchEnabled));
        }
    }

    public string SearchPlaceholder
    {
        get { return mainSearchEntry.Placeholder; }
        set 
        {
            mainSearchEntry.Placeholder = value;
            OnPropertyChanged(nameof(SearchPlaceholder));
        }
    }

    public string DataTemplate
    {
        get { return _DataTemplate; }
        set
        {
            _DataTemplate = value;
            // The key "DefaultTemplate" is looked up in this view's own resources. Any other key
            // is read from the application-wide resources.
            mainListView.ItemTemplate = (DataTemplate)(DataTemplate == "DefaultTemplate" ? Resources[DataTemplate] : Application.Current.Resources[DataTemplate]);
            OnPropertyChanged(nameof(DataTemplate));
        }
    }

    public enum ListViewPresentationState
    {
        Original,
        SelectedItemsOnly
    }

    public ListInfoAppViewModel LastTappedItem
    {
        get
        { 
            {
                // Inside a Tapped handler raised from a selection, this still returns the tapped
                // item. RaiseTappedEvent nulls SelectedItem right after invoking Tapped, so at
                // most other times it is null.
                return mainListView.SelectedItem as ListInfoAppViewModel;
            } 
        }
    }

    bool filteringActive
    {
        get { return internalFilteringActive; }
    }

    /// <summary>
    /// Holds the items currently marked selected; UpdateSelectedItems keeps it in step with each
    /// item's IsSelected.
    /// </summary>
    public List<ListInfoAppViewModel> SelectedItems { get; set; } = new List<ListInfoAppViewModel>();
    /// <summary>
    /// Full, unfiltered item set that every search and presentation switch filters from.
    /// </summary>
    List<ListInfoAppViewModel> originalList = new List<ListInfoAppViewModel>();

    private ListViewPresentationState _presentationState;
    private string _DataTemplate;
    /// <summary>
    /// Set while code changes IsSelected itself, so Switch_Toggled returns early on toggles raised
    /// during those changes.
    /// </summary>
    private bool triggeredByTap;
    private bool lastStateSwitch;
    private bool collectionChangedSubscribed;
    private bool internalFilteringActive;
    ObservableCollection<ListInfoAppViewModel> currentCollection;
 
    public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create(nameof(ItemsSource), typeof(ObservableCollection<ListInfoAppViewModel>), typeof(CustomListView), defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnItemsSourceChanged);
    public static readonly BindableProperty SelectionModeProperty =
        BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(CustomListView), defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CustomListView)b).mainListView.SelectionMode = (SelectionMode)n);

    private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (CustomListView)bindable;
        // On the first collection only, the items are copied into originalList before subscribing,
        // so later change events are applied on top of a complete copy.
        if (!view.collectionChangedSubscribed && newValue is ObservableCollection<ListInfoAppViewModel> value)
        {
            view.mainListView.ItemsSource = value;
            view.currentCollection = value;
            view.originalList.AddRange(value);
            value.CollectionChanged += view.CustomListView_CollectionChanged;
            view.collectionChangedSubscribed = true;
        }
    }
	#endregion

    public CustomListView()
    {
        InitializeComponent();
        // These run after InitializeComponent because both setters touch mainListView and the
        // view's resources.
        EmptyTitle = "No Records Found";
        DataTemplate = "DefaultTemplate";
    }
    private void mainListView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
    {
    }

    public void AddHeader(List<string> header, Color headerColor)
    {
        // Each call replaces the whole header with one label per string, laid out left to right.
        StackLayout _headerStackLayout = new StackLayout { BackgroundColor = headerColor, Orientation = StackOrientation.Horizontal };
        foreach (string item in header)
        {
            Label text = new() { Text = item };
            _headerStackLayout.Add(text);

        }
        mainListView.Header = _headerStackLayout;
    }

    public void AddFooter(List<string> Footer, Color footerColor)
    {
        // Same as AddHeader: the footer is replaced by one label per string.
        StackLayout _footerStackLayout = new StackLayout() { BackgroundColor = footerColor, Orientation = StackOrientation.Horizontal };
        foreach (string item in Footer)
        {
            Label text = new() { Text = item };
            _footerStackLayout.Add(text);
        }
        mainListView.Footer = _footerStackLayout;
    }

    async Task SetItemVisbility(List<ListInfoAppViewModel> list, bool isreset = false)
    {
        // The flag stays true until RefreshCollection completes, so its collection events leave
        // originalList untouched and switch toggles are ignored.
        internalFilteringActive = true;
        await AppHelper.RefreshCollection(currentCollection, list, true, 0);
        internalFilteringActive = false;
    }

    public void ShowSelectedDataOnly()
    {
        // The state is stored so that later search text keeps the result limited to selected
        // items.
        _presentationState = ListViewPresentationState.SelectedItemsOnly;
        SetItemVisbility(originalList.Where(x => x.IsSelected).ToList());

    }

    public void Reset()
    {
        _presentationState = ListViewPresentationState.Original;
        // A copy is passed, so the refresh never receives originalList itself.
        SetItemVisbility(originalList.ToList(), true);
    }

    

    private async void Entry_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (_presentationState == ListViewPresentationState.SelectedItemsOnly)
        {
            // The match is a case-insensitive substring test via ToLower. For example, the text
            // "ab" matches "Cabin". Empty text matches every item.
            SetItemVisbility(originalList.Where(x => x.IsSelected && x.Description.ToLower().Contains(mainSearchEntry.Text.ToLower())).ToList());
        }
        else
        {
            SetItemVisbility(originalList.Where(x => x.Description.ToLower().Contains(mainSearchEntry.Text.ToLower())).ToList());
        }
    }

    private void Switch_Toggled(object sender, ToggledEventArgs e)
    {
        // Toggles raised by programmatic IsSelected changes or by the filtering refresh are not
        // user input and are dropped.
        if (triggeredByTap || filteringActive) return;
        var tappedModel = (sender as Switch)?.BindingContext as ListInfoAppViewModel;
        if (tappedModel is not null && tappedModel.IsSwitchEnabled == false)
            return;
        UpdateSelectedItems(tappedModel);
        RaiseTappedEvent(mainListView, null);
    }

    private void UpdateSelectedItems(ListInfoAppViewModel tappedModel)
    {
        // In Single mode, every selected item except the tapped one is deselected. In None mode,
        // all of them are deselected, the tapped one included. Only items already in SelectedItems
        // are visited.
        if (SelectionMode == SelectionMode.Single || SelectionMode == SelectionMode.None)
        {
            triggeredByTap = true;
            foreach (var item in SelectedItems)
            {
                if (item.IsSelected)
                {
                    if (item != tappedModel || SelectionMode == SelectionMode.None)
                    {
                        item.IsSelected = false;
                    }
                }
            }
            triggeredByTap = false;
            // The list is cleared so that the checks below re-add the tapped item only if it is
            // still selected. Example in Single mode: A is selected and B is tapped. B becomes
            // selected, A is set false, the list is cleared, and B is added.
            SelectedItems.Clear();
        }
        if (tappedModel is null) return;
        // In Multiple mode, only this add-or-remove runs, following the item's current IsSelected.
        if (!SelectedItems.Contains(tappedModel) && tappedModel.IsSelected == true)
        {
            SelectedItems.Add(tappedModel);
        }
        else if (SelectedItems.Contains(tappedModel) && tappedModel.IsSelected == false)
        {
            SelectedItems.Remove(tappedModel);
        }
    }

    private void RaiseTappedEvent(object sender, ItemTappedEventArgs e)
    {
        Tapped?.Invoke(sender, e);
        // Clearing the selection lets the same item be tapped again. It also raises
        // SelectionChanged once more, which returns early on null.
        mainListView.SelectedItem = null;
    }

    public void mainListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (mainListView.SelectedItem is null) 
            return;
        var tappedModel = mainListView.SelectedItem as ListInfoAppViewModel;
            
        // Setting StartAnimation to true and then straight back to false signals the model once
        // and leaves it ready for the next tap.
        if (tappedModel.IsAnimatableModel)
        {
            (tappedModel.Model as IAnimatableModel).StartAnimation = true;
            (tappedModel.Model as IAnimatableModel).StartAnimation = false;
        }
        triggeredByTap = true;
        // The toggle is wrapped in triggeredByTap so that Switch_Toggled does not handle the same
        // change a second time.
        tappedModel.IsSelected = !tappedModel.IsSelected;
        triggeredByTap = false;
        UpdateSelectedItems(tappedModel);
        RaiseTappedEvent(mainListView, null);
    }

    private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        var customGridView = sender as CustomGrid;

        if ((customGridView.AttachedListAppViewModel as ListInfoAppViewModel).AnimateOnTap)
        {
            // The animation is awaited, so the selection, and with it the Tapped event, follows
            // after the effect finishes.
            await Animator.SpongeEffect(sender, AnimationSpeed.Fast);
        }
        // Setting SelectedItem routes the tap through mainListView_SelectionChanged, which toggles
        // the item and raises Tapped.
        mainListView.SelectedItem = customGridView.AttachedListAppViewModel as ListInfoAppViewModel;
    }

    private void Frame_ChildAdded(object? sender, ElementEventArgs e)
    {
        
    }

    private void Frame_ChildRemoved(object? sender, ElementEventArgs e)
    {
        
    }
}
