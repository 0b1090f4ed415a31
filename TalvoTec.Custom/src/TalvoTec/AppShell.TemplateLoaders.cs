/*
 * Builds the row view shared by the shell's flyout menu items: a fixed-width grid with an icon
 * column and a text column, whose visibility and label styling follow the bound item's Text. Two
 * nested loader classes give templates a way to produce content. The menu-item loader reaches back
 * to the owning shell through its root field, so that field must be set before content is
 * requested.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using NameScope = Microsoft.Maui.Controls.Internals.NameScope;

namespace TalvoTec
{
    public partial class AppShell : Shell
    {
        /// <summary>
        /// Builds a new grid for each call, so every menu row gets its own view tree with bindings
        /// resolved against that row's binding context (Icon and Text).
        /// </summary>
        internal object LoadDataTemplate()
        {
            // The converter is looked up first in the shell's resources and then in the
            // application's; if neither has it, the value stays null and the visibility binding
            // runs with no converter.
            object textToBoolConverter = null;
            if (!Resources.TryGetValue("textToBoolConverter", out textToBoolConverter))
                Application.Current?.Resources.TryGetValue("textToBoolConverter", out textToBoolConverter);

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 200.0
            };
            // Visibility follows the item's Text through the converter, so rows can be hidden
            // depending on their text. The binding is two-way, so any change to IsVisible is
            // written back through the same converter.
            grid.SetBinding(VisualElement.IsVisibleProperty, new Binding("Text", BindingMode.TwoWay, textToBoolConverter as IValueConverter));
            // With star sizing 2:8 on the 200-unit width request, and no column spacing, the icon
            // column gets about 40 units and the text column about 160.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });

            var image = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(5),
                HeightRequest = 45.0
            };
            Grid.SetColumn(image, 0);
            // Only Source is bound; the image has a fixed 45-unit height request and a 5-unit
            // margin on every side.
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
            // The label defaults to italic text, and the triggers below override this for specific
            // items.
            label.SetBinding(Label.TextProperty, new Binding("Text"));

            // Fires only when Text equals "Learning" exactly; any other text keeps the italic
            // default style and default color.
            var learningTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Text"),
                Value = "Learning"
            };
            learningTrigger.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            learningTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Colors.Black });
            label.Triggers.Add(learningTrigger);

            // Same styling as the previous trigger, for rows whose Text is exactly "Tutor
            // Connect".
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

        /// <summary>
        /// The loaders that InitializeComponent hands to the item and menu item templates: they
        /// keep the name scopes and parents given to them, and each row is built by the shell.
        /// </summary>
        private abstract class TemplateLoader
        {
            /// <summary>
            /// Name-scope slots kept on each loader instance, one field per slot.
            /// </summary>
            internal NameScope
            _scope0, _scope1, _scope2, _scope3, _scope4, _scope5, _scope6, _scope7, _scope8, _scope9,
            _scope10, _scope11, _scope12, _scope13, _scope14, _scope15, _scope16, _scope17, _scope18,
            _scope19, _scope20, _scope21, _scope22, _scope23, _scope24, _scope25, _scope26, _scope27,
            _scope28, _scope29, _scope30, _scope31, _scope32, _scope33, _scope34, _scope35, _scope36,
            _scope37, _scope38, _scope39, _scope40, _scope41, _scope42, _scope43, _scope44, _scope45,
            _scope46, _scope47, _scope48, _scope49, _scope50, _scope51, _scope52, _scope53, _scope54,
            _scope55, _scope56, _scope57, _scope58, _scope59, _scope60, _scope61, _scope62, _scope63,
            _scope64, _scope65, _scope66, _scope67, _scope68, _scope69, _scope70, _scope71, _scope72,
            _scope73, _scope74, _scope75, _scope76, _scope77, _scope78, _scope79, _scope80, _scope81,
            _scope82, _scope83, _scope84, _scope85, _scope86, _scope87, _scope88, _scope89, _scope90,
            _scope91, _scope92, _scope93, _scope94, _scope95, _scope96, _scope97, _scope98, _scope99,
            _scope100, _scope101, _scope102, _scope103, _scope104, _scope105, _scope106, _scope107,
            _scope108, _scope109, _scope110, _scope111, _scope112, _scope113, _scope114, _scope115,
            _scope116, _scope117, _scope118, _scope119, _scope120, _scope121, _scope122, _scope123,
            _scope124, _scope125, _scope126, _scope127, _scope128, _scope129, _scope130, _scope131,
            _scope132, _scope133, _scope134, _scope135, _scope136, _scope137, _scope138, _scope139,
            _scope140, _scope141, _scope142, _scope143, _scope144, _scope145, _scope146, _scope147,
            _scope148, _scope149, _scope150, _scope151, _scope152, _scope153, _scope154, _scope155,
            _scope156, _scope157, _scope158, _scope159, _scope160, _scope161, _scope162, _scope163,
            _scope164, _scope165, _scope166, _scope167, _scope168, _scope169, _scope170, _scope171,
            _scope172, _scope173, _scope174, _scope175, _scope176, _scope177, _scope178, _scope179,
            _scope180, _scope181, _scope182, _scope183, _scope184, _scope185, _scope186, _scope187,
            _scope188, _scope189, _scope190, _scope191, _scope192, _scope193, _scope194, _scope195,
            _scope196;
            /// <summary>
            /// Parent values handed to the loader along with the scopes.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// The shell that owns this loader; the menu-item loader calls into it, so a null value
            /// there fails when content is requested.
            /// </summary>
            internal AppShell root;
        }

        private sealed class ItemTemplateLoader : TemplateLoader
        {
            /// <summary>
            /// Builds a new flyout item template on each call and returns the content it creates.
            /// </summary>
            internal object LoadDataTemplate() => CreateFlyoutItemTemplate().CreateContent();
        }

        private sealed class MenuItemTemplateLoader : TemplateLoader
        {
            /// <summary>
            /// Passes the request to the owning shell, so menu item rows get the same grid layout
            /// and triggers built by the shell's LoadDataTemplate.
            /// </summary>
            internal object LoadDataTemplate() => root.LoadDataTemplate();
        }
    }
}
