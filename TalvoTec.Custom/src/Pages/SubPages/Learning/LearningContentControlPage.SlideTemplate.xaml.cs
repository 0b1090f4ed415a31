/*
 * Builds the item template for slides: each item is a bordered grid holding a checkbox bound
 * two-way to the item's IsEnabled and an image whose Url passes through a converter found by key.
 * Load, tap and checkbox-change handlers are attached to every item the template creates, and
 * converter lookup tries page resources before application resources.
 */
namespace TalvoTec.Custom.Pages.SubPages.Learning;

using UtilitiesNET;

using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Converters;
using TalvoTec.Custom.Interfaces;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Maui.Platform;
using System.Dynamic;
using Newtonsoft.Json;

public partial class LearningContentControlPage : ContentPage, IFreezableView
{
    private delegate void UiItemTappedHandler(object sender, TappedEventArgs e);

    private DataTemplate CreateSlideItemTemplate()
    {
        // The factory runs for each item realized, so every item gets its own border, tap gesture
        // and event subscriptions.
        return new DataTemplate(() =>
        {
            var itemBorder = new CustomItemBorder();
            itemBorder.Loaded += CustomItemBorder_Loaded;

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += SlideItem_Tapped;
            itemBorder.GestureRecognizers.Add(tapGesture);

            // Checkbox sits in row 0 and the image in row 1, both in column 0, inside a fixed
            // 400-unit height.
            var itemGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)
                },
                HeightRequest = 400
            };

            var itemImage = new Image
            {
                MaximumWidthRequest = 200,
                Aspect = Aspect.AspectFit
            };
            Grid.SetRow(itemImage, 1);
            // If no converter is found, the binding gets a null converter and passes Url through
            // unchanged.
            itemImage.SetBinding(Image.SourceProperty,
                new Binding("Url", converter: FindConverter("relativeToAbsoluteUrlConverter")));
            itemGrid.Children.Add(itemImage);

            var itemCheckBox = new CheckBox
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(itemCheckBox, 0);
            Grid.SetColumn(itemCheckBox, 0);
            // Two-way binding writes ticks back to IsEnabled, and CheckedChanged fires for
            // binding-driven changes too.
            itemCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsEnabled", BindingMode.TwoWay));
            itemCheckBox.CheckedChanged += ItemCheckBox_CheckedChanged;
            itemGrid.Children.Add(itemCheckBox);

            itemBorder.Content = itemGrid;
            return itemBorder;
        });
    }

    private IValueConverter FindConverter(string key)
    {
        // A page-level key shadows the application's; a value found here that is not an
        // IValueConverter returns null without checking the application.
        if (Resources.TryGetValue(key, out var localValue))
            return localValue as IValueConverter;

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            return appValue as IValueConverter;

        return null;
    }
}
