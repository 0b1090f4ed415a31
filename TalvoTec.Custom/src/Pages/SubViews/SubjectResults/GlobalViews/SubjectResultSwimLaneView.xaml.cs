/*
 * Builds this view's whole visual tree in code and connects it to the view model through bindings.
 * The constructor loads the XAML resources, then builds the layout. Row 0 is a header with Create
 * Group, the Hide and Publish check boxes, and Result Preview. Row 1 holds the assessments list on
 * the left and the groups list on the right, with a hidden group-details panel laid over the
 * groups list. Binding paths resolve only once the view-model constructor sets BindingContext. The
 * fields here are shared with the handlers: FreezeUI and UnFreezeUI toggle mainGrid and
 * mainActivityIndicator, InfoImageTapped fills and shows ResultGroupDetailsBorder, and Back hides
 * it.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Converters.Results;
using TalvoTec.Custom.Interfaces;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using NSubject = TalvoTec.Custom.Pages.SubViews.SubjectResults.GlobalViews;

namespace TalvoTec.Custom.Pages.SubViews.SubjectResults.GlobalViews;

public partial class SubjectResultSwimLaneView : ContentView, IFreezableView
{
    /// <summary>
    /// FreezeUI sets IsEnabled false here, which blocks input to every child, including the header
    /// buttons and both lists, until UnFreezeUI turns it back on.
    /// </summary>
    private Grid mainGrid;
    /// <summary>
    /// Driven from two sides: its IsRunning is bound two-way to IsBusy, and FreezeUI and UnFreezeUI
    /// also set it directly. Because the binding is TwoWay, a direct set is pushed back to IsBusy
    /// if that property can be written.
    /// </summary>
    private ActivityIndicator mainActivityIndicator;
    /// <summary>
    /// These are check boxes, so Hide and Publish can both be ticked at once.
    /// </summary>
    private CheckBox IsHiddenRadioButton;
    private CheckBox IsPublishedRadioButton;
    /// <summary>
    /// Kept as a field, unlike the assessments list, so its groups list stays reachable after
    /// BuildLayout; its ItemsSource follows ActiveClassTestGroups on the view model.
    /// </summary>
    private CollectionView ActiveClassTestGroupsCollectionView;
    /// <summary>
    /// Shares row 1 of the groups grid with the groups list, so showing it covers that list until
    /// Back hides it again.
    /// </summary>
    private CustomItemBorder ResultGroupDetailsBorder;

    /// <summary>
    /// InitializeComponent must come first so that the XAML resources, including the assessment
    /// card template read by LoadAvailableAssessmentTemplate, exist before BuildLayout adds to the
    /// same dictionary.
    /// </summary>
    public SubjectResultSwimLaneView()
    {
        InitializeComponent();
        BuildLayout();
    }

    /// <summary>
    /// Builds the whole layout in code: row 0 holds the header, row 1 holds the assessments list on
    /// the left and the groups list on the right. The XAML part only adds the assessment card
    /// template to the resources.
    /// </summary>
    private void BuildLayout()
    {
        // The converter turns the enable flags into a background colour for both header buttons,
        // with the Secondary resource passed as its parameter. It is added under a fixed key, so
        // calling BuildLayout twice on one instance would try to add a duplicate key.
        var enableStatusToBGConverter = new EnableStatusToBackgroundConverter();
        this.Resources.Add("enableStatusToBGConverter", enableStatusToBGConverter);

        mainGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto)),
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star)),
            Margin = new Thickness(0),
            VerticalOptions = LayoutOptions.Fill
        };
        // Unlike ApplyPrimaryTextColor, this indexer lookup has no guard: it needs
        // Application.Current and a LightGoldRodYellow resource to exist, or it throws.
        mainGrid.SetValue(VisualElement.BackgroundColorProperty, Application.Current.Resources["LightGoldRodYellow"]);

        // busy indicator
        mainActivityIndicator = new ActivityIndicator
        {
            HeightRequest = 200,
            WidthRequest = 200,
            ZIndex = 1000,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        // Spanning both columns of row 1 centres the indicator over the two lists, and ZIndex 1000
        // draws it above them.
        Grid.SetColumn(mainActivityIndicator, 0);
        Grid.SetRow(mainActivityIndicator, 1);
        Grid.SetColumnSpan(mainActivityIndicator, 2);
        mainActivityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy", BindingMode.TwoWay));
        mainGrid.Children.Add(mainActivityIndicator);

        // header
        var headerGrid = new Grid
        {
            BackgroundColor = Colors.AliceBlue,
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star))
        };
        Grid.SetColumn(headerGrid, 0);
        Grid.SetRow(headerGrid, 0);
        Grid.SetColumnSpan(headerGrid, 2);

        var createGroupBorder = new CustomItemBorder
        {
            Margin = new Thickness(5),
            HeightRequest = 50
        };
        Grid.SetColumn(createGroupBorder, 0);
        // IsGroupCreationEnabled is refreshed by ItemCheckedChanged through
        // EnableDisableGroupCreationButton. It enables the border and picks its colour, so the
        // button looks disabled until an assessment is ticked.
        createGroupBorder.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsGroupCreationEnabled", BindingMode.TwoWay));
        createGroupBorder.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsGroupCreationEnabled", converter: enableStatusToBGConverter, converterParameter: Application.Current.Resources["Secondary"]));
        var createGroupTap = new TapGestureRecognizer();
        // The recognizer takes its binding context from the border, so CreateGroup is looked up on
        // the view model and runs on each tap.
        createGroupTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("CreateGroup"));
        createGroupBorder.GestureRecognizers.Add(createGroupTap);
        // Three spans put Create and Group on separate lines inside the 50-unit-high border.
        var createGroupText = new FormattedString();
        createGroupText.Spans.Add(new Span { Text = "Create" });
        createGroupText.Spans.Add(new Span { Text = "\n" });
        createGroupText.Spans.Add(new Span { Text = "Group" });
        createGroupBorder.Content = new Label
        {
            Margin = new Thickness(0),
            LineBreakMode = LineBreakMode.WordWrap,
            FormattedText = createGroupText
        };
        headerGrid.Children.Add(createGroupBorder);

        // The Staus caption goes in row 0 and the check-box grid in row 1.
        var statusGrid = new Grid
        {
            Margin = new Thickness(5),
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Star))
        };
        Grid.SetColumn(statusGrid, 1);

        var statusLabel = new Label
        {
            Margin = new Thickness(0),
            Text = "Staus",
            TextColor = Colors.Purple,
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
        };
        Grid.SetRow(statusLabel, 0);
        statusGrid.Children.Add(statusLabel);

        // Star widths of 1 and 2 give each check box one third of the width and its caption the
        // other two thirds.
        var statusOptionsGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Star)),
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(2, GridUnitType.Star)))
        };
        Grid.SetRow(statusOptionsGrid, 1);

        IsHiddenRadioButton = new CheckBox
        {
            Margin = new Thickness(5),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetRow(IsHiddenRadioButton, 0);
        Grid.SetColumn(IsHiddenRadioButton, 0);
        // Hide and Publish raise separate events, and neither clears the other when ticked.
        IsHiddenRadioButton.CheckedChanged += IsHiddenRadioButton_CheckedChanged;
        statusOptionsGrid.Children.Add(IsHiddenRadioButton);

        var hideLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0),
            Text = "Hide"
        };
        Grid.SetRow(hideLabel, 0);
        Grid.SetColumn(hideLabel, 1);
        statusOptionsGrid.Children.Add(hideLabel);

        IsPublishedRadioButton = new CheckBox
        {
            Margin = new Thickness(5),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetRow(IsPublishedRadioButton, 1);
        Grid.SetColumn(IsPublishedRadioButton, 0);
        IsPublishedRadioButton.CheckedChanged += IsPublishedRadioButton_CheckedChanged;
        statusOptionsGrid.Children.Add(IsPublishedRadioButton);

        var publishLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0),
            Text = "Publish"
        };
        Grid.SetRow(publishLabel, 1);
        Grid.SetColumn(publishLabel, 1);
        statusOptionsGrid.Children.Add(publishLabel);

        statusGrid.Children.Add(statusOptionsGrid);
        headerGrid.Children.Add(statusGrid);

        var resultPreviewBorder = new CustomItemBorder
        {
            Margin = new Thickness(5),
            HeightRequest = 50
        };
        Grid.SetColumn(resultPreviewBorder, 2);
        // This binding has no mode, so it takes the property's default. The border's enabled state
        // and colour both follow EnableSampleResult, and its tap is routed to ViewResultClicked.
        resultPreviewBorder.SetBinding(VisualElement.IsEnabledProperty, new Binding("EnableSampleResult"));
        resultPreviewBorder.SetBinding(VisualElement.BackgroundColorProperty, new Binding("EnableSampleResult", converter: enableStatusToBGConverter, converterParameter: Application.Current.Resources["Secondary"]));
        var resultPreviewTap = new TapGestureRecognizer();
        resultPreviewTap.Tapped += ViewResultClicked;
        resultPreviewBorder.GestureRecognizers.Add(resultPreviewTap);
        var resultPreviewText = new FormattedString();
        resultPreviewText.Spans.Add(new Span { Text = "Result" });
        resultPreviewText.Spans.Add(new Span { Text = "\n" });
        resultPreviewText.Spans.Add(new Span { Text = "Preview" });
        resultPreviewBorder.Content = new Label
        {
            Margin = new Thickness(0),
            LineBreakMode = LineBreakMode.WordWrap,
            FormattedText = resultPreviewText
        };
        headerGrid.Children.Add(resultPreviewBorder);

        mainGrid.Children.Add(headerGrid);

        // available assessments
        var assessmentsBorder = new Border
        {
            StrokeThickness = 2,
            BackgroundColor = Colors.Transparent
        };
        Grid.SetRow(assessmentsBorder, 1);
        Grid.SetColumn(assessmentsBorder, 0);

        // Star heights of 1 and 10 give the title one eleventh of the grid's height and the list
        // the rest. The groups side repeats this split so that both titles line up.
        var assessmentsGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Margin = new Thickness(5),
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(10, GridUnitType.Star))),
            BackgroundColor = Colors.Transparent
        };

        var assessmentsTitleLabel = new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            FontAttributes = FontAttributes.Bold,
            Text = "Available Assessments"
        };
        Grid.SetRow(assessmentsTitleLabel, 0);
        assessmentsGrid.Children.Add(assessmentsTitleLabel);

        // A GridItemsLayout with span 1 makes a single vertical column. The DataTemplate calls
        // LoadAvailableAssessmentTemplate each time a card is needed, so every card gets fresh
        // content from the XAML template.
        var assessmentsCollectionView = new CollectionView
        {
            HeightRequest = 500,
            ItemsLayout = new GridItemsLayout(1, ItemsLayoutOrientation.Vertical),
            EmptyView = "No Assessments Available...",
            ItemTemplate = new DataTemplate(LoadAvailableAssessmentTemplate)
        };
        // The list follows CurrentClassTestCollection. Its cards raise ItemCheckedChanged and
        // ItemGridTapped, which act on the view model.
        assessmentsCollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("CurrentClassTestCollection", BindingMode.TwoWay));
        Grid.SetRow(assessmentsCollectionView, 1);
        assessmentsGrid.Children.Add(assessmentsCollectionView);

        assessmentsBorder.Content = assessmentsGrid;
        mainGrid.Children.Add(assessmentsBorder);

        // assessment groups
        var groupsBorder = new Border
        {
            StrokeThickness = 2,
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = Colors.Transparent
        };
        Grid.SetRow(groupsBorder, 1);
        Grid.SetColumn(groupsBorder, 1);

        var groupsGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(5),
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(10, GridUnitType.Star))),
            BackgroundColor = Colors.Transparent
        };

        var groupsTitleLabel = new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            HorizontalOptions = LayoutOptions.Fill,
            WidthRequest = double.NaN,
            LineBreakMode = LineBreakMode.WordWrap,
            FontAttributes = FontAttributes.Bold,
            Text = "Assessment Groups"
        };
        Grid.SetRow(groupsTitleLabel, 0);
        groupsGrid.Children.Add(groupsTitleLabel);

        // Each group card comes from LoadClassTestGroupTemplate, which builds a new template
        // through CreateGroupTemplate and instantiates it. Card views are therefore never shared,
        // though their tap handlers are.
        ActiveClassTestGroupsCollectionView = new CollectionView
        {
            HeightRequest = 500,
            EmptyView = "No Groups Created...",
            ItemTemplate = new DataTemplate(LoadClassTestGroupTemplate)
        };
        Grid.SetRow(ActiveClassTestGroupsCollectionView, 1);
        ActiveClassTestGroupsCollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ActiveClassTestGroups", BindingMode.TwoWay));
        groupsGrid.Children.Add(ActiveClassTestGroupsCollectionView);

        // group details
        ResultGroupDetailsBorder = new CustomItemBorder
        {
            IsVisible = false
        };
        // Same row of groupsGrid as the groups list and added after it, so it is drawn over the
        // list while visible. InfoImageTapped replaces its BindingContext with the tapped group,
        // so GroupNumber and SelectedClassTests below resolve against that group, not the view
        // model.
        Grid.SetRow(ResultGroupDetailsBorder, 1);

        // Star heights of 1, 10 and 2 divide the panel between the title, the test list and the
        // Back link.
        var detailsGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(10, GridUnitType.Star)), new RowDefinition(new GridLength(2, GridUnitType.Star))),
            BackgroundColor = Colors.AliceBlue
        };

        var detailsHeaderGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star))
        };
        Grid.SetRow(detailsHeaderGrid, 0);

        var groupNumberSpan = new Span();
        // The leading space in the format separates the number from the fixed text, so group 3
        // reads "Tests in 3".
        groupNumberSpan.SetBinding(Span.TextProperty, new Binding("GroupNumber", stringFormat: " {0}"));
        var detailsTitleText = new FormattedString();
        detailsTitleText.Spans.Add(new Span { Text = "Tests in" });
        detailsTitleText.Spans.Add(groupNumberSpan);
        var detailsTitleLabel = new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
            TextColor = Colors.Black,
            FontAttributes = FontAttributes.Bold,
            FormattedText = detailsTitleText
        };
        Grid.SetColumn(detailsTitleLabel, 0);
        Grid.SetColumnSpan(detailsTitleLabel, 3);
        detailsHeaderGrid.Children.Add(detailsTitleLabel);
        detailsGrid.Children.Add(detailsHeaderGrid);

        // Each card comes from a SwimLaneItemTemplate whose root is this view. Its remove and
        // calendar taps therefore reach RemoveTestTapped and ItemGridTapped here, and the template
        // must never be built without root.
        var selectedTestsCollectionView = new CollectionView
        {
            Margin = new Thickness(5),
            VerticalOptions = LayoutOptions.Start,
            HeightRequest = 400,
            VerticalScrollBarVisibility = ScrollBarVisibility.Always,
            EmptyView = "No Test Present ...",
            ItemTemplate = new DataTemplate(LoadSelectedClassTestTemplate)
        };
        selectedTestsCollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("SelectedClassTests", BindingMode.TwoWay));
        Grid.SetRow(selectedTestsCollectionView, 1);
        detailsGrid.Children.Add(selectedTestsCollectionView);

        var backLabel = new Label
        {
            TextColor = Colors.Black,
            FontAttributes = FontAttributes.Bold,
            TextDecorations = TextDecorations.Underline,
            Text = "Back"
        };
        Grid.SetRow(backLabel, 2);
        var backTap = new TapGestureRecognizer();
        backTap.Tapped += BackFromDetailsTapped;
        backLabel.GestureRecognizers.Add(backTap);
        detailsGrid.Children.Add(backLabel);

        ResultGroupDetailsBorder.Content = detailsGrid;
        // Added as the last child of groupsGrid, after the list, which is what puts it on top.
        groupsGrid.Children.Add(ResultGroupDetailsBorder);

        groupsBorder.Content = groupsGrid;
        mainGrid.Children.Add(groupsBorder);

        // Setting Content last swaps in the finished tree at once and replaces any content the
        // XAML gave the view.
        Content = mainGrid;
    }

    // click
    private async void ViewResultClicked(object sender, TappedEventArgs e)
    {
        try
        {
            StackLayout touchedItemStackLayout = sender as StackLayout;
        }
        catch (Exception ex)
        {
            var doSomething = ex.Message;
        }
    }
    /// <summary>
    /// Only visibility changes here; the panel keeps the last group as its BindingContext until
    /// another info tap replaces it.
    /// </summary>
    private void BackFromDetailsTapped(object sender, TappedEventArgs e)
    {
        try
        {
            // Hiding the details border uncovers the groups list beneath it; this is the only
            // place shown that hides it.
            ResultGroupDetailsBorder.IsVisible = false;
        }
        catch (Exception ex)
        {
            var doSomething = ex.Message;
        }
    }

    private void IsHiddenRadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
       
    }

    private void IsPublishedRadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
    }
}
