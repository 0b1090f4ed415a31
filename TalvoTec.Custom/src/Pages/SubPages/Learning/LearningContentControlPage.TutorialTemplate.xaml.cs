/*
 * Builds the tutorial list's item template: each item is a tappable bordered card with a wrapping
 * title above a checkbox that mirrors the item's IsEnabled flag. Every card created gets its own
 * subscriptions to binding-context, load, tap and checkbox handlers.
 */
using TalvoTec.Custom.Interfaces;
using Microsoft.Maui.Controls.Xaml;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace TalvoTec.Custom.Pages.SubPages.Learning;

public partial class LearningContentControlPage : ContentPage, IFreezableView
{
    private DataTemplate CreateTutorialItemTemplate()
    {
        // The factory runs once per realized item, so the handler subscriptions below repeat for
        // each card.
        return new DataTemplate(() =>
        {
            var itemBorder = new CustomItemBorder();
            itemBorder.BindingContextChanged += CustomItemBorder_BindingContextChanged;
            itemBorder.Loaded += CustomItemBorder_Loaded;

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += TutorialItem_Tapped;
            itemBorder.GestureRecognizers.Add(tapGesture);

            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star)
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)
                }
            };

            var titleLabel = new Label();
            // Only on WinUI is the title held to a fixed 250 width; elsewhere its width comes from
            // the layout.
            if (DeviceInfo.Platform == DevicePlatform.WinUI)
                titleLabel.WidthRequest = 250;
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            titleLabel.LineBreakMode = LineBreakMode.WordWrap;
            // Grid.Add takes column then row, so the title sits at column 0, row 0.
            grid.Add(titleLabel, 0, 0);

            var itemCheckBox = new CheckBox
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // TwoWay writes user toggles back to IsEnabled, and CheckedChanged also fires when the
            // binding sets the value.
            itemCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsEnabled", BindingMode.TwoWay));
            itemCheckBox.CheckedChanged += ItemCheckBox_CheckedChanged;
            // Column 0, row 1 places the checkbox under the title.
            grid.Add(itemCheckBox, 0, 1);

            itemBorder.Content = grid;
            return itemBorder;
        });
    }
}
