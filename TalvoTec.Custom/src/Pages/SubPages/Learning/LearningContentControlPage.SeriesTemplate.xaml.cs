/*
 * Builds, in code, the visual tree for one series item: a bordered two-row grid with a
 * word-wrapping title above a check box. Border lifecycle events, taps and check changes go to
 * handler methods on the root page object. The title binds to the item's Title and the check state
 * to its IsEnabled.
 */
namespace TalvoTec.Custom.Pages.SubPages.Learning
{
    using global::Microsoft.Maui;
    using global::Microsoft.Maui.Controls;
    using global::Microsoft.Maui.Controls.Xaml;
    using global::Microsoft.Maui.Devices;
    using global::TalvoTec.Custom.AccountTemplates.Views.Common;
    partial class LearningContentControlPage
    {
        private sealed partial class te
        {
            /// <summary>
            /// A fresh tree is built on each call, so every item gets its own controls and its own
            /// handler subscriptions.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var itemTapGesture = new TapGestureRecognizer();
                var titleLabel = new Label();
                var itemCheckBox = new CheckBox();
                var itemGrid = new Grid();
                var itemBorder = new CustomItemBorder();

                // Subscribing before any binding context arrives lets the handler see the item
                // when it is assigned.
                itemBorder.BindingContextChanged += this.root.CustomItemBorder_BindingContextChanged;
                itemBorder.Loaded += this.root.CustomItemBorder_Loaded;
                itemTapGesture.Tapped += this.root.SeriesItem_Tapped;
                itemBorder.GestureRecognizers.Add(itemTapGesture);

                // Row 1 is Star, so the check box row takes the height the title row leaves.
                itemGrid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star));
                itemGrid.ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto));

                Grid.SetRow(titleLabel, 0);
                Grid.SetColumn(titleLabel, 0);
                if (DeviceInfo.Platform == DevicePlatform.WinUI)
                {
                    // On WinUI a fixed width gives the word wrap a limit to break against inside
                    // the Auto column.
                    titleLabel.WidthRequest = 250;
                }
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                titleLabel.LineBreakMode = LineBreakMode.WordWrap;
                itemGrid.Children.Add(titleLabel);

                Grid.SetRow(itemCheckBox, 1);
                Grid.SetColumn(itemCheckBox, 0);
                itemCheckBox.Margin = new Thickness(0);
                itemCheckBox.HorizontalOptions = LayoutOptions.Start;
                itemCheckBox.VerticalOptions = LayoutOptions.Center;
                // TwoWay writes ticks back to IsEnabled; CheckedChanged also fires when the
                // binding sets the value.
                itemCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsEnabled", BindingMode.TwoWay));
                itemCheckBox.CheckedChanged += this.root.ItemCheckBox_CheckedChanged;
                itemGrid.Children.Add(itemCheckBox);

                itemBorder.Content = itemGrid;
                return itemBorder;
            }
        }
    }
}
