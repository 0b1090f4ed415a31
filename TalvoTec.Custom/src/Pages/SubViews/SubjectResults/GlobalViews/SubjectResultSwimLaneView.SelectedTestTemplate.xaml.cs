/*
 * Builds in code the view for one swim-lane item: a light-yellow rounded border around a two-row
 * grid. The header row holds the bound name and a purple "X", and the body row holds a calendar
 * view above class-average and total-marks figures. Every binding reads from the item's binding
 * context, and several pass its SelfRef value into the custom controls. Taps on the "X" and on the
 * calendar go to handlers on the owning view reached through root, so root must be set before
 * LoadDataTemplate runs.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Interfaces;

namespace TalvoTec.Custom.Pages.SubViews.SubjectResults.GlobalViews;

public partial class SubjectResultSwimLaneView : ContentView, IFreezableView
{
    private sealed partial class SwimLaneItemTemplate
    {
        /// <summary>
        /// Owning view whose RemoveTestTapped and ItemGridTapped handlers are wired into each built
        /// item; if it is null, building an item throws when the remove handler is subscribed.
        /// </summary>
        internal SubjectResultSwimLaneView root;

        /// <summary>
        /// Builds and returns a new tree on every call, so each item gets its own controls and
        /// gesture recognizers; the caller receives the border as object.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var itemBorder = new CustomItemBorder();
            itemBorder.BackgroundColor = Colors.LightYellow;
            itemBorder.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(20) };

            var itemGrid = new CustomGrid();
            itemGrid.RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto));
            // One-way binding hands the context's SelfRef value to the grid's attached property,
            // so it follows changes to the context but never writes back.
            itemGrid.SetBinding(CustomGrid.AttachedListAppViewModelProperty, new Binding("SelfRef", BindingMode.OneWay));
            itemGrid.HorizontalOptions = LayoutOptions.Fill;
            itemGrid.VerticalOptions = LayoutOptions.Fill;

            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 0);
            // Columns split the header 2:1, so in a 300-wide header the second column is 100 wide;
            // the name spans both columns, so its text can run under the "X".
            headerGrid.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(new GridLength(2, GridUnitType.Star)), new ColumnDefinition(new GridLength(1, GridUnitType.Star)));

            var nameLabel = new Label();
            Grid.SetColumn(nameLabel, 0);
            Grid.SetColumnSpan(nameLabel, 2);
            nameLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            headerGrid.Children.Add(nameLabel);

            var removeLabel = new CustomLabel();
            Grid.SetColumn(removeLabel, 1);
            // The tapped label is the sender the remove handler receives, and it carries the
            // item's SelfRef value through this property.
            removeLabel.SetBinding(CustomLabel.AttachedViewModelProperty, new Binding("SelfRef", BindingMode.OneWay));
            removeLabel.Text = "X";
            removeLabel.TextColor = Colors.Purple;
            var removeTap = new TapGestureRecognizer();
            // Each call subscribes the owner's handler on a new recognizer, so every built item
            // raises the same handler.
            removeTap.Tapped += root.RemoveTestTapped;
            removeLabel.GestureRecognizers.Add(removeTap);
            headerGrid.Children.Add(removeLabel);

            itemGrid.Children.Add(headerGrid);

            var bodyGrid = new Grid();
            Grid.SetRow(bodyGrid, 1);
            // Equal star rows give the calendar and the marks grid half of the body height each,
            // while the outer grid's rows size to their content.
            bodyGrid.RowDefinitions = new RowDefinitionCollection(new RowDefinition(new GridLength(1, GridUnitType.Star)), new RowDefinition(new GridLength(1, GridUnitType.Star)));

            var calendarView = new CustomCalendarView();
            Grid.SetRow(calendarView, 0);
            calendarView.SetBinding(CustomCalendarView.AttachedListAppViewModelProperty, new Binding("SelfRef", BindingMode.OneWay));
            calendarView.SetBinding(CustomCalendarView.DayProperty, new Binding("Day", BindingMode.OneWay));
            calendarView.SetBinding(CustomCalendarView.MonthProperty, new Binding("Month", BindingMode.OneWay));
            calendarView.SetBinding(CustomCalendarView.DateTimeProperty, new Binding("DateTime", BindingMode.OneWay));
            calendarView.BackgroundColor = Colors.Transparent;
            calendarView.HorizontalOptions = LayoutOptions.Center;
            var itemTap = new TapGestureRecognizer();
            // Only the calendar area raises ItemGridTapped; taps on the marks or the name do not.
            itemTap.Tapped += root.ItemGridTapped;
            calendarView.GestureRecognizers.Add(itemTap);
            bodyGrid.Children.Add(calendarView);

            var marksGrid = new CustomGrid();
            Grid.SetRow(marksGrid, 1);
            marksGrid.RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto));
            marksGrid.ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(new GridLength(1, GridUnitType.Star)), new ColumnDefinition(new GridLength(1, GridUnitType.Star)));
            marksGrid.HorizontalOptions = LayoutOptions.Fill;

            var averageCaption = new Label();
            Grid.SetRow(averageCaption, 0);
            Grid.SetColumn(averageCaption, 0);
            averageCaption.Text = "Class\nAverage";
            averageCaption.FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label));
            marksGrid.Children.Add(averageCaption);

            var averageValue = new Label();
            Grid.SetRow(averageValue, 1);
            Grid.SetColumn(averageValue, 0);
            // N2 shows two decimals with group separators, so 72.5 appears as 72.50 and 1234.567
            // as 1,234.57 in an English culture.
            averageValue.SetBinding(Label.TextProperty, new Binding("ClassAverageMarks", stringFormat: "{0:N2}"));
            averageValue.FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label));
            marksGrid.Children.Add(averageValue);

            var totalCaption = new Label();
            Grid.SetRow(totalCaption, 0);
            Grid.SetColumn(totalCaption, 1);
            totalCaption.Text = "Total\nMarks";
            totalCaption.FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label));
            marksGrid.Children.Add(totalCaption);

            var totalValue = new Label();
            Grid.SetRow(totalValue, 1);
            Grid.SetColumn(totalValue, 1);
            // No format string here, so total marks appear as their default text.
            totalValue.SetBinding(Label.TextProperty, new Binding("TotalMarks"));
            totalValue.FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label));
            marksGrid.Children.Add(totalValue);

            bodyGrid.Children.Add(marksGrid);
            itemGrid.Children.Add(bodyGrid);

            // The border, not the grid, is the returned root, so the rounded shape and yellow
            // background wrap everything above.
            itemBorder.Content = itemGrid;
            return itemBorder;
        }
    }
}
