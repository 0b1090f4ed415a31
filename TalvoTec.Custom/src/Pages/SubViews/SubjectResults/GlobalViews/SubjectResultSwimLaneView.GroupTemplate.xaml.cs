/*
 * Builds, in code, the data template used for each card in a list of test groups. Each card is a
 * rounded outer border around a light-blue bordered grid. The grid has four equal columns and four
 * rows: an info icon, a group number and a red "X" on the first row, a header on the second, an
 * editable numeric weight on the third, and a read-only test count on the fourth. The controls
 * bind to the item's SelfRef, GroupNumber, Header, Weight and TestCount paths. Taps on the icon
 * and the "X" go to the view's InfoImageTapped and DeleteGroupTapped handlers.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Interfaces;
using Microsoft.Maui.Controls.Shapes;

namespace TalvoTec.Custom.Pages.SubViews.SubjectResults.GlobalViews;

/// <summary>
/// Subview to view, filter, and create groups of similar find-stage tests.
/// </summary>
public partial class SubjectResultSwimLaneView : ContentView, IFreezableView
{
    /// <summary>
    /// Builds the card template that shows one group of tests.
    /// </summary>
    private DataTemplate CreateGroupTemplate()
    {
        // The factory lambda runs for each item the list renders, so every card gets its own
        // controls and tap recognizers, while all cards share the same two handler methods.
        return new DataTemplate(() =>
        {
            var infoImage = new CustomImage
            {
                Source = ImageSource.FromFile("info.png"),
                HeightRequest = 25d,
                WidthRequest = 25d
            };
            // Sets the item found through the SelfRef path as the image's attached view model, so
            // the control that raises the tap carries its group item; the delete label gets the
            // same binding.
            infoImage.SetBinding(CustomImage.AttachedViewModelProperty, new Binding("SelfRef", BindingMode.TwoWay));
            Grid.SetRow(infoImage, 0);
            Grid.SetColumn(infoImage, 0);
            var infoTap = new TapGestureRecognizer();
            // Hooks the tap through a recognizer added to the image's GestureRecognizers.
            infoTap.Tapped += InfoImageTapped;
            infoImage.GestureRecognizers.Add(infoTap);

            var deleteLabel = new CustomLabel
            {
                TextColor = Colors.Red,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Text = "X"
            };
            Grid.SetRow(deleteLabel, 0);
            deleteLabel.SetBinding(CustomLabel.AttachedViewModelProperty, new Binding("SelfRef", BindingMode.TwoWay));
            // Column 3 is the rightmost of the four content columns; End alignment pins the "X" to
            // the card's right edge.
            Grid.SetColumn(deleteLabel, 3);
            var deleteTap = new TapGestureRecognizer();
            deleteTap.Tapped += DeleteGroupTapped;
            deleteLabel.GestureRecognizers.Add(deleteTap);

            var groupNumberLabel = new Label
            {
                Margin = new Thickness(10d, 10d, 10d, 0d),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            Grid.SetRow(groupNumberLabel, 0);
            Grid.SetColumn(groupNumberLabel, 1);
            // Called before the text binding is set. The colour is applied only when the app's
            // "Primary" resource exists; otherwise the label keeps its default colour.
            ApplyPrimaryTextColor(groupNumberLabel);
            // Spans columns 1 and 2, filling the space between the info icon and the delete label.
            Grid.SetColumnSpan(groupNumberLabel, 2);
            groupNumberLabel.SetBinding(Label.TextProperty, new Binding("GroupNumber", BindingMode.TwoWay));

            var headerLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            Grid.SetRow(headerLabel, 1);
            Grid.SetColumn(headerLabel, 0);
            ApplyPrimaryTextColor(headerLabel);
            // A span of 4 gives the header the full card width on row 1.
            Grid.SetColumnSpan(headerLabel, 4);
            headerLabel.SetBinding(Label.TextProperty, new Binding("Header", BindingMode.TwoWay));

            // This nested grid splits its row into two equal halves, with the caption on the left
            // and the entry on the right.
            var weightGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };
            Grid.SetRow(weightGrid, 2);
            Grid.SetColumn(weightGrid, 0);
            Grid.SetColumnSpan(weightGrid, 4);

            var weightLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Italic,
                Text = "Weight"
            };
            Grid.SetColumn(weightLabel, 0);
            weightGrid.Children.Add(weightLabel);

            var weightEntry = new Entry
            {
                Keyboard = Keyboard.Numeric,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = double.NaN
            };
            Grid.SetColumn(weightEntry, 1);
            // Entry.Text is a string, so the TwoWay binding converts typed text back into Weight.
            // The numeric keyboard only changes the on-screen keyboard and does not validate
            // input.
            weightEntry.SetBinding(Entry.TextProperty, new Binding("Weight", BindingMode.TwoWay));
            weightGrid.Children.Add(weightEntry);

            var testCountGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };
            Grid.SetRow(testCountGrid, 3);
            Grid.SetColumn(testCountGrid, 0);
            Grid.SetColumnSpan(testCountGrid, 4);

            var testCountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Italic,
                Text = "Number of Tests"
            };
            Grid.SetColumn(testCountLabel, 0);
            testCountGrid.Children.Add(testCountLabel);

            // Read-only, so the TwoWay binding only ever moves TestCount into the entry, because
            // the user has nothing to write back.
            var testCountEntry = new Entry
            {
                IsReadOnly = true,
                HorizontalOptions = LayoutOptions.Fill,
                WidthRequest = double.NaN
            };
            Grid.SetColumn(testCountEntry, 1);
            testCountEntry.SetBinding(Entry.TextProperty, new Binding("TestCount", BindingMode.TwoWay));
            testCountGrid.Children.Add(testCountEntry);

            // Four star columns share the width equally, for example 100 units each on a 400-unit
            // card. The Auto rows size to their tallest child, one row for each of rows 0 to 3.
            var contentGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                },
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                }
            };
            // Places the content in the first row of the outer grid, leaving its second Auto row
            // empty.
            Grid.SetRow(contentGrid, 0);
            contentGrid.Children.Add(infoImage);
            contentGrid.Children.Add(deleteLabel);
            contentGrid.Children.Add(groupNumberLabel);
            contentGrid.Children.Add(headerLabel);
            contentGrid.Children.Add(weightGrid);
            contentGrid.Children.Add(testCountGrid);

            var outerGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                }
            };
            outerGrid.Children.Add(contentGrid);

            // Inner border: a 2-unit stroke with an AliceBlue fill behind all the content.
            var innerBorder = new Border
            {
                StrokeThickness = 2d,
                BackgroundColor = Colors.AliceBlue,
                Content = outerGrid
            };

            // The outermost element carries the 20-unit rounded corners and wraps the
            // square-cornered inner border.
            return new CustomItemBorder
            {
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20d) },
                Content = innerBorder
            };
        });
    }

    private static void ApplyPrimaryTextColor(Label label)
    {
        // Guards against Application.Current being null. TryGetValue yields an untyped object,
        // which SetValue accepts directly on the text-colour property.
        if (Application.Current != null && Application.Current.Resources.TryGetValue("Primary", out var primary))
        {
            label.SetValue(Label.TextColorProperty, primary);
        }
    }
}
