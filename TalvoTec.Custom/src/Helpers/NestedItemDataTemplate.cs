/*
 * Builds a recursive nested list view whose every part is bound to the current binding context.
 * Each instance is a two-row grid: a tappable header with an icon and title, and below it a
 * CollectionView of sub-items. Counting depth down, each level's sub-items are built as new
 * instances one level shallower, until depth 1, whose sub-items get no item template.
 */
namespace TalvoTec.Custom.Helpers;

using TalvoTec.Custom.AccountTemplates.Views.Common;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

public class NestedItemDataTemplate : ContentView
{
    public CustomGrid RootGrid { get; set; }
    private int _depth;

    /// <summary>
    /// Indexed by depth, with zero or less using the first entry; depth 2 gets LightPink and its
    /// depth-1 children get Red.
    /// </summary>
    private static Color[] colors = new Color[] { Colors.LightBlue, Colors.Red, Colors.LightPink };
    private bool renderingDone;

    public NestedItemDataTemplate(NestedItemDataTemplate nestedTemplate, int depth)
    {
        _depth = depth;
        double offSetX = 0;

        RootGrid = new CustomGrid();

        RootGrid.RowDefinitions.Add(new RowDefinition { Height = 80 }); // Header row
        RootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); // CollectionView row

        RootGrid.Margin = new Thickness(10);
        RootGrid.BackgroundColor = colors[depth > 0 ? depth : 0];

        var headerGrid = new CustomGrid() { };
        Grid.SetRow(headerGrid, 0);
        // The header binds its attached view model to the context's SelfRef and its tap command to
        // HeaderTappedCommand, so taps reach the item's own view model.
        headerGrid.SetBinding(CustomGrid.AttachedListAppViewModelProperty, "SelfRef");
        headerGrid.ZIndex = 10;

        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

        var tapGestureRecognizer = new TapGestureRecognizer(); // Single tap
        headerGrid.GestureRecognizers.Add(tapGestureRecognizer);
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "HeaderTappedCommand");


        var headerImage = new Image();
        Grid.SetColumn(headerImage, 0);
        headerImage.HeightRequest = 50;
        headerImage.WidthRequest = 50;
        headerImage.Margin = new Thickness(10);
        headerImage.SetBinding(Image.SourceProperty, "ImageIcon");

        var headerLabel = new Label();
        Grid.SetColumn(headerLabel, 1);
        headerLabel.FontSize = (double)new FontSizeConverter().ConvertFromString("Medium");
        headerLabel.SetBinding(Label.TextProperty, "Title");

        headerGrid.Children.Add(headerImage);
        headerGrid.Children.Add(headerLabel);

        var collectionView = new CollectionView();
        Grid.SetRow(collectionView, 1);
        // offSetX is 0, so sub-items are indented 40 units.
        collectionView.Margin = new Thickness(offSetX + 40, 10, 10, 10);
        // TwoWay, so visibility changes made on the view are written back to
        // IsSubCollectionVisible.
        collectionView.SetBinding(CollectionView.IsVisibleProperty, "IsSubCollectionVisible", BindingMode.TwoWay);
        collectionView.SetBinding(CollectionView.ItemsSourceProperty, "SubCollection");


        if (depth == 1)
        {
            RootGrid.Children.Add(headerGrid);
            RootGrid.Children.Add(collectionView);
            base.Content = RootGrid;
            renderingDone = true;
            return;
        }

        // The DataTemplate calls NextLevel whenever it needs an item view, so deeper levels are
        // built only as items appear.
        DataTemplate newTemplate = new DataTemplate(NextLevel);
        collectionView.ItemTemplate = newTemplate;

        RootGrid.Children.Add(headerGrid);
        RootGrid.Children.Add(collectionView);
        base.Content = RootGrid;
        renderingDone = true;
    }

    private NestedItemDataTemplate NextLevel()
    {
        // For depth 3, children are depth 2 and grandchildren depth 1.
        return new NestedItemDataTemplate(this, _depth - 1);
    }
}
