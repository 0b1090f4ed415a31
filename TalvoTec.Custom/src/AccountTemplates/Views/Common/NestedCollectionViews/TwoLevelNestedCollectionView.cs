using ModelsSharedProject.DataModels.Interfaces;
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using TalvoTec.Custom.ViewModels;

namespace TalvoTec.Custom.AccountTemplates.Views.Common.NestedCollectionViews;

/// <summary>
/// Shows a NestedCollectionViewModel tree two levels deep: one header row per top-level group
/// (tapping it expands or collapses the group), and under it the group's children as leaf rows
/// (NestedLeafItemSubview, whose tap runs LeafTappedCommand).
/// </summary>
public class TwoLevelNestedCollectionView : ContentView
{
    /// <summary>
    /// Raised after a header row is tapped and its group expanded or collapsed.
    /// </summary>
    public event EventHandler HeaderTappedEvent;

    readonly CollectionView mainCollectionView;

    public TwoLevelNestedCollectionView()
    {
        mainCollectionView = new CollectionView
        {
            ItemTemplate = new DataTemplate(CreateHeaderItem),
            EmptyView = "No Records Found"
        };
        Content = mainCollectionView;
    }

    /// <summary>
    /// Groups the items by each property of propertyList in turn and shows the result; the root of
    /// the tree is returned so callers can listen to its LeafTapped event and rebind it later.
    /// </summary>
    public NestedCollectionViewModel BindData(List<INestableViewModel> items, List<NestedPropData> propertyList, bool showRootItemCount = false)
    {
        var root = new NestedCollectionViewModel(items, propertyList, null, null, null, null, null, null, null, false, false, false, showRootItemCount);
        RefreshCollectionBinding(root);
        return root;
    }

    public void RefreshCollectionBinding(NestedCollectionViewModel collectionViewModel)
    {
        mainCollectionView.ItemsSource = collectionViewModel.SubCollection;
    }

    View CreateHeaderItem()
    {
        var rootGrid = new CustomGrid { Margin = new Thickness(10) };
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        var headerGrid = new CustomGrid { BackgroundColor = Colors.LightBlue };
        headerGrid.SetBinding(CustomGrid.AttachedListAppViewModelProperty, "SelfRef");
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        var headerImage = new Image { HeightRequest = 50, WidthRequest = 50, Margin = new Thickness(10) };
        headerImage.SetBinding(Image.SourceProperty, "ImageIcon");

        var dateLabel = new Label { Margin = new Thickness(10), FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };
        dateLabel.SetBinding(Label.IsVisibleProperty, "IsCalendarEnabled");
        dateLabel.SetBinding(Label.TextProperty, new MultiBinding
        {
            Bindings = { new Binding("Day"), new Binding("Month"), new Binding("Year") },
            StringFormat = "{0} {1} {2}"
        });
        Grid.SetColumn(dateLabel, 1);

        var titleLabel = new Label { FontSize = 18, Margin = new Thickness(10), VerticalOptions = LayoutOptions.Center };
        titleLabel.SetBinding(Label.TextProperty, "Title");
        Grid.SetColumn(titleLabel, 2);

        headerGrid.Children.Add(headerImage);
        headerGrid.Children.Add(dateLabel);
        headerGrid.Children.Add(titleLabel);

        var tap = new TapGestureRecognizer();
        tap.Tapped += HeaderTapped;
        headerGrid.GestureRecognizers.Add(tap);

        var leafCollectionView = new CollectionView
        {
            Margin = new Thickness(40, 0, 10, 10),
            ItemTemplate = new DataTemplate(typeof(NestedLeafItemSubview))
        };
        leafCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "SubCollection");
        leafCollectionView.SetBinding(IsVisibleProperty, "IsSubCollectionVisible");
        Grid.SetRow(leafCollectionView, 1);

        rootGrid.Children.Add(headerGrid);
        rootGrid.Children.Add(leafCollectionView);
        return rootGrid;
    }

    void HeaderTapped(object sender, TappedEventArgs e)
    {
        var groupViewModel = (sender as CustomGrid)?.AttachedListAppViewModel as NestedCollectionViewModel;
        groupViewModel?.HeaderTappedCommand.Execute(null);
        HeaderTappedEvent?.Invoke(this, EventArgs.Empty);
    }
}
