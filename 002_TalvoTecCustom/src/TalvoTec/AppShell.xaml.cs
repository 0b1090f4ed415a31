using TalvoTec.Custom.Pages;
using TalvoTec.Custom.Pages.Home.StoryBoards;

namespace TalvoTec
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            Shell.SetItemTemplate(this, CreateFlyoutItemTemplate());
        }

        private static DataTemplate CreateFlyoutItemTemplate()
        {
            // The factory runs once per flyout row, so each row gets its own grid, image and
            // label.
            return new DataTemplate(() =>
            {
                // Star widths split 1:8, so the icon column takes one ninth of the row.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                        new ColumnDefinition(new GridLength(8, GridUnitType.Star))
                    }
                };

                var icon = new Image
                {
                    Margin = new Thickness(5),
                    HeightRequest = DeviceInfo.Platform == DevicePlatform.WinUI ? 15 : 45
                };
                // Binding paths are plain strings; a misspelt property name leaves the row blank
                // rather than throwing.
                icon.SetBinding(Image.SourceProperty, "FlyoutIcon");
                grid.Children.Add(icon);

                var title = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Start,
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetColumn(title, 1);
                title.SetBinding(Label.TextProperty, "Title");
                grid.Children.Add(title);

                return grid;
            });
        }
    }
}
