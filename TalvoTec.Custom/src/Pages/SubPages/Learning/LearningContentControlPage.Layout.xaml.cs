/*
 * Builds the content-settings page in code: six header-and-list sections for grades, subjects,
 * chapters, series, tutorials and slides, in a scroll view above a fixed footer with Back and
 * Save. The constructor runs InitializeComponent and then InitializeLayout, which creates every
 * view field, registers the URL converter resource and finally calls SetItemTemplates.
 * BlockerView, MainIndicatorView, IsFrozen and IsBlockerViewVisible expose the overlay, the
 * spinner and two flags through IFreezableView. Code that freezes the page therefore reaches the
 * same views created here.
 */
using TalvoTec.Custom.Converters;
using TalvoTec.Custom.Interfaces;

namespace TalvoTec.Custom.Pages.SubPages.Learning;

public partial class LearningContentControlPage : ContentPage, IFreezableView
{
    /// <summary>
    /// Transparent overlay spanning all seven rows at ZIndex 100; shown while frozen, it takes taps
    /// so the lists below get none.
    /// </summary>
    private VerticalStackLayout BlockerVerticalLayout;
    /// <summary>
    /// Every view field below is assigned once, in InitializeLayout, and stays the same object for
    /// the page's lifetime.
    /// </summary>
    private ActivityIndicator mainActivityIndicator;
    private CollectionView mainGradesCollection;
    /// <summary>
    /// The header labels for sections two to six start hidden, and nothing in InitializeLayout
    /// makes them visible.
    /// </summary>
    private Label subjectLayout;
    private CollectionView mainSubjectsCollection;
    private Label chapterLayout;
    private CollectionView mainChaptersCollection;
    private Label seriesLayout;
    private CollectionView mainSeriesCollection;
    private Label tutorialLayout;
    private CollectionView mainTutorialsCollection;
    private Label slideLayout;
    private CollectionView mainSlidesCollection;
    private Button saveButton;

    /// <summary>
    /// Fields are only set once InitializeLayout returns, so anything reading them must run after
    /// construction.
    /// </summary>
    public LearningContentControlPage()
    {
        InitializeComponent();
        InitializeLayout();
    }

    #region Properties

    public VerticalStackLayout BlockerView => BlockerVerticalLayout;

    public ActivityIndicator MainIndicatorView => mainActivityIndicator;

    /// <summary>
    /// Plain auto-properties: setting them shows or hides nothing by itself.
    /// </summary>
    public bool IsFrozen { get; set; } = false;

    public bool IsBlockerViewVisible { get; set; }

    #endregion

    /// <summary>
    /// Builds the page in code; only grades have a visible header, the other five headers start
    /// hidden.
    /// </summary>
    private void InitializeLayout()
    {
        Title = "Content Settings";
        // The handler is attached before any view exists, but Loaded fires only after the page is
        // attached, so by then all fields are set.
        Loaded += ContentPage_Loaded;
        // Registered by key so templates attached later can look it up. A second Add with the same
        // key would throw, so this runs once per page instance.
        Resources.Add("relativeToAbsoluteUrlConverter", new RelativeToAbsoluteUrlConverter());

        // Row 0 holds no section; the blocker and spinner are placed there and span all rows.
        // Sections sit in rows 1 to 6, and only the slides row is star-sized.
        var contentGrid = new Grid
        {
            Margin = new Thickness(10),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(new GridLength(10, GridUnitType.Star)))
        };

        BlockerVerticalLayout = new VerticalStackLayout
        {
            BackgroundColor = Colors.Transparent,
            ZIndex = 100,
            IsVisible = false,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };
        // Spanning all seven rows makes the overlay cover every section. Its ZIndex of 100 keeps
        // it on top even though it is added first.
        Grid.SetRow(BlockerVerticalLayout, 0);
        Grid.SetRowSpan(BlockerVerticalLayout, 7);
        var blockerTap = new TapGestureRecognizer();
        // While the overlay is visible, taps land here instead of on the lists underneath.
        blockerTap.Tapped += TapGestureRecognizer_Tapped;
        BlockerVerticalLayout.GestureRecognizers.Add(blockerTap);
        contentGrid.Children.Add(BlockerVerticalLayout);

        // The spinner has the same span and ZIndex as the overlay. IsRunning is not set here, so
        // it starts idle.
        mainActivityIndicator = new ActivityIndicator
        {
            WidthRequest = 200,
            HeightRequest = 200,
            ZIndex = 100
        };
        Grid.SetRow(mainActivityIndicator, 0);
        Grid.SetRowSpan(mainActivityIndicator, 7);
        contentGrid.Children.Add(mainActivityIndicator);

        // 120 is the fixed height of each one-row list from grades through tutorials.
        mainGradesCollection = CreateItemsCollection(120);
        contentGrid.Children.Add(CreateSection(1, new Label { Text = "Grade Settings" }, mainGradesCollection));

        subjectLayout = CreateHiddenHeader("Subject Settings");
        mainSubjectsCollection = CreateItemsCollection(120);
        contentGrid.Children.Add(CreateSection(2, subjectLayout, mainSubjectsCollection));

        chapterLayout = CreateHiddenHeader("Chapter Settings");
        mainChaptersCollection = CreateItemsCollection(120);
        contentGrid.Children.Add(CreateSection(3, chapterLayout, mainChaptersCollection));

        seriesLayout = CreateHiddenHeader("Series Settings");
        mainSeriesCollection = CreateItemsCollection(120);
        contentGrid.Children.Add(CreateSection(4, seriesLayout, mainSeriesCollection));

        tutorialLayout = CreateHiddenHeader("Tutorial Settings");
        mainTutorialsCollection = CreateItemsCollection(120);
        contentGrid.Children.Add(CreateSection(5, tutorialLayout, mainTutorialsCollection));

        slideLayout = CreateHiddenHeader("Slide Settings");
        mainSlidesCollection = CreateItemsCollection(null);
        contentGrid.Children.Add(CreateSection(6, slideLayout, mainSlidesCollection));

        // Only the section grid scrolls; the footer in the root grid's second row stays in place
        // beneath it.
        var scrollView = new ScrollView { Content = contentGrid };
        Grid.SetRow(scrollView, 0);

        var backLabel = new Label
        {
            IsVisible = DeviceInfo.Platform == DevicePlatform.iOS || DeviceInfo.Platform == DevicePlatform.MacCatalyst,
            TextDecorations = TextDecorations.Underline,
            Text = "Back"
        };
        var backTap = new TapGestureRecognizer();
        backTap.Tapped += Back_Tapped;
        backLabel.GestureRecognizers.Add(backTap);

        saveButton = new Button
        {
            Text = "Save",
            Margin = new Thickness(10)
        };
        saveButton.Clicked += SaveClicked;

        var footer = new VerticalStackLayout { backLabel, saveButton };
        Grid.SetRow(footer, 1);

        // The star row gives the scroll area all leftover height, and the Auto row lets the footer
        // take only what it needs.
        var rootGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(new GridLength(10, GridUnitType.Star)),
                new RowDefinition(GridLength.Auto))
        };
        rootGrid.Children.Add(scrollView);
        rootGrid.Children.Add(footer);

        Content = rootGrid;
        // Called last, after every collection field is assigned, so templates are attached to
        // views that already exist.
        SetItemTemplates();
    }

    private static Label CreateHiddenHeader(string text)
    {
        return new Label
        {
            IsVisible = false,
            Text = text
        };
    }

    /// <summary>
    /// With heightRequest null the height is left unset, as for the slides row, which is the only
    /// one that sizes itself.
    /// </summary>
    private static CollectionView CreateItemsCollection(double? heightRequest)
    {
        // A horizontal GridItemsLayout with span 1 puts all items in a single row that scrolls
        // sideways.
        var collection = new CollectionView
        {
            HorizontalOptions = LayoutOptions.Center,
            ItemsLayout = new GridItemsLayout(1, ItemsLayoutOrientation.Horizontal)
        };
        if (heightRequest.HasValue)
        {
            collection.HeightRequest = heightRequest.Value;
        }
        return collection;
    }

    /// <summary>
    /// Stacks header over its list and places them in the given row of the content grid.
    /// </summary>
    private static VerticalStackLayout CreateSection(int row, Label header, CollectionView collection)
    {
        // The header goes first so it sits above its list. A hidden header takes no space, so the
        // list moves up into its place.
        var section = new VerticalStackLayout { header, collection };
        Grid.SetRow(section, row);
        return section;
    }
}
