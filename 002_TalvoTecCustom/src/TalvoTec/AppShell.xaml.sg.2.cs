using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TalvoTec
{
    public partial class AppShell : Shell
    {
        /// <summary>
        /// Each call builds a new menu row whose icon and caption bind to the item's Icon and Text.
        /// </summary>
        internal object LoadDataTemplate()
        {
            object textToBoolConverter = null;
            // Page resources are checked before application resources, so a page-level converter
            // wins over an app-wide one with the same key.
            if (!Resources.TryGetValue("textToBoolConverter", out textToBoolConverter))
                Application.Current?.Resources.TryGetValue("textToBoolConverter", out textToBoolConverter);

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 200.0
            };
            // The converter turns the caption into visibility, so an entry without text is hidden.
            grid.SetBinding(VisualElement.IsVisibleProperty, new Binding("Text", BindingMode.TwoWay, textToBoolConverter as IValueConverter));
            // The 2* and 8* columns split the 200-unit width about 40 to 160 between icon and
            // caption.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });

            var image = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(5),
                HeightRequest = 45.0
            };
            Grid.SetColumn(image, 0);
            image.SetBinding(Image.SourceProperty, new Binding("Icon"));
            grid.Children.Add(image);

            var label = new Label
            {
                FontAttributes = FontAttributes.Italic,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(label, 1);
            label.SetBinding(Label.TextProperty, new Binding("Text"));

            // Matches the exact caption only; any other text keeps the italic default set above.
            var learningTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Text"),
                Value = "Learning"
            };
            learningTrigger.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            learningTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Colors.Black });
            label.Triggers.Add(learningTrigger);

            // Each DataTrigger matches a single value, so this caption needs its own trigger for
            // the same bold black look.
            var tutorConnectTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Text"),
                Value = "Tutor Connect"
            };
            tutorConnectTrigger.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            tutorConnectTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Colors.Black });
            label.Triggers.Add(tutorConnectTrigger);

            grid.Children.Add(label);
            return grid;
        }
    }
}
