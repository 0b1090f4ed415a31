/*
 * Builds, in code, the per-grade item layout for a grades list in a timetable automation step, and
 * checks the step before moving on. The constructor gives GradesCollectionView a template factory.
 * Each item has a tappable header that sends the grade to the list's ToggleCommand, then a recess
 * schedule and a subject requirements list whose height comes from the grade's ContentHeight.
 * PreLoadData must run before Next. It sets the view model as binding context and fetches
 * requirements for the chosen grade levels. Next shows an alert and returns false unless
 * GradeGroups is loaded and the view model reports the list correct.
 */
using TalvoTec.Custom.Converters.TimeTable;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages.StoryBoards;
using TalvoTec.Custom.ViewModels.TimeTable;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.TimeTable.Automation;

namespace TalvoTec.Custom.Pages.SubPages.TimeTable;

public partial class TimeTableAutomationGradeOptionsPage : ContentPage, IStoryBoardPage
{
    // storyboard properties
    string subtitle, StoryBoardedContent;
    public string Subtitle { get { return subtitle; } set { subtitle = value; } }
    public string StoryBoardContent { get { return StoryBoardedContent; } set { StoryBoardedContent = value; } }
    
    /// <summary>
    /// The template takes a factory rather than a view, so CreateGradeOptionsItem runs once per
    /// realized grade and every item gets its own controls. RootView hands mainGrid to the
    /// storyboard through IStoryBoardPage.
    /// </summary>
    public TimeTableAutomationGradeOptionsPage(){ InitializeComponent(); GradesCollectionView.ItemTemplate = new DataTemplate(CreateGradeOptionsItem); RootView = mainGrid; }

    // item layout of one grade: a header that toggles the grade, then its recess and period options
    private object CreateGradeOptionsItem()
    {
        // Row 0 holds the header and row 1 the options. Both rows are sized to content, so the
        // item's height follows the options grid's bound height.
        var itemGrid = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }
        };
        // Each item gets its own name scope, so the name registered on the subject list below
        // resolves inside this item only. Every grade can then carry the same name without
        // clashing with the others.
        var nameScope = new Microsoft.Maui.Controls.Internals.NameScope();
        Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(itemGrid, nameScope);

        // grade header
        var headerGrid = new Grid
        {
            Padding = new Thickness(10),
            Margin = new Thickness(0),
            BackgroundColor = Colors.AliceBlue,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) }
        };
        Grid.SetRow(headerGrid, 0);
        // The whole header strip is a tap target, not just the label, so a tap anywhere on it
        // toggles the grade.
        headerGrid.GestureRecognizers.Add(CreateToggleGesture());

        var gradeLabel = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Start,
            FontAttributes = FontAttributes.Bold
        };
        gradeLabel.FontSize = Device.GetNamedSize(NamedSize.Large, gradeLabel.GetType());
        Grid.SetColumn(gradeLabel, 0);
        // Bindings in this template resolve against one grade object from the list, not the page's
        // view model.
        gradeLabel.SetBinding(Label.TextProperty, new Binding("GradeLevel"));
        headerGrid.Children.Add(gradeLabel);

        var quiverIcon = new Image
        {
            HeightRequest = 20,
            WidthRequest = 20,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.End
        };
        Grid.SetColumn(quiverIcon, 2);
        quiverIcon.SetBinding(Image.SourceProperty, new Binding("QuiverIconSource"));
        // The icon carries its own toggle gesture as well as the header's.
        quiverIcon.GestureRecognizers.Add(CreateToggleGesture());
        headerGrid.Children.Add(quiverIcon);

        itemGrid.Children.Add(headerGrid);

        // grade options
        var contentGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(1, GridUnitType.Star)),
                new RowDefinition(new GridLength(1, GridUnitType.Star)),
                new RowDefinition(new GridLength(10, GridUnitType.Star))
            }
        };
        Grid.SetRow(contentGrid, 1);
        // The view model controls how much of the options show by changing ContentHeight. The star
        // rows split that height 1:1:10, so a height of 240 gives 20, 20 and 200.
        contentGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("ContentHeight"));

        var recessGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(1, GridUnitType.Star)),
                new RowDefinition(new GridLength(1, GridUnitType.Star))
            }
        };
        Grid.SetRow(recessGrid, 0);
        var recessTap = new TapGestureRecognizer();
        recessTap.Tapped += TapGestureRecognizer_Tapped;
        recessGrid.GestureRecognizers.Add(recessTap);

        var recessLabel = new Label
        {
            Margin = new Thickness(10),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            FontAttributes = FontAttributes.None
        };
        recessLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, recessLabel.GetType());
        Grid.SetRow(recessLabel, 0);
        recessLabel.FormattedText = new FormattedString
        {
            Spans =
            {
                new Span { Text = "1. Daily Recces Schedule" },
                new Span { Text = "\n" },
                new Span { Text = "(period # after which reccess happens)" }
            }
        };
        recessGrid.Children.Add(recessLabel);

        // "VerticalGrid,5" lays the schedule out five cells per row, so a sixth day wraps onto a
        // second row.
        var dailyScheduleView = new CollectionView
        {
            ItemsLayout = (IItemsLayout)new ItemsLayoutTypeConverter().ConvertFromInvariantString("VerticalGrid,5"),
            ItemTemplate = new DataTemplate(CreateDailyScheduleItem)
        };
        Grid.SetRow(dailyScheduleView, 2);
        // The days come from the grade's DailySchedule list, and each cell is built by
        // CreateDailyScheduleItem.
        dailyScheduleView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("DailySchedule", BindingMode.TwoWay));
        recessGrid.Children.Add(dailyScheduleView);

        contentGrid.Children.Add(recessGrid);

        var periodsLabel = new Label
        {
            Margin = new Thickness(10),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            FontAttributes = FontAttributes.None
        };
        periodsLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, periodsLabel.GetType());
        Grid.SetRow(periodsLabel, 1);
        var periodsTap = new TapGestureRecognizer();
        periodsTap.Tapped += TapGestureRecognizer_Tapped;
        periodsLabel.GestureRecognizers.Add(periodsTap);

        var totalCaptionSpan = new Span { Text = "Total Periods Set = ", FontAttributes = FontAttributes.Bold };
        // CreateTallyColorBinding is called once for each span, so every span gets its own
        // MultiBinding instance. All four spans still follow the same tally and limit.
        totalCaptionSpan.SetBinding(Span.TextColorProperty, CreateTallyColorBinding());

        var tallySpan = new Span { FontAttributes = FontAttributes.Bold };
        // The tally and the limit are shown as plain bound spans. The text reads as "Total Periods
        // Set = tally/limit", for example 38/40.
        tallySpan.SetBinding(Span.TextProperty, new Binding("WeeklyPeriodTally", BindingMode.TwoWay));
        tallySpan.SetBinding(Span.TextColorProperty, CreateTallyColorBinding());

        var separatorSpan = new Span { Text = "/", FontAttributes = FontAttributes.Bold };
        separatorSpan.SetBinding(Span.TextColorProperty, CreateTallyColorBinding());

        var limitSpan = new Span { FontAttributes = FontAttributes.Bold };
        limitSpan.SetBinding(Span.TextProperty, new Binding("WeeklyPeriodLimit", BindingMode.TwoWay));
        limitSpan.SetBinding(Span.TextColorProperty, CreateTallyColorBinding());

        periodsLabel.FormattedText = new FormattedString
        {
            Spans =
            {
                new Span { Text = "2. Required Periods Count" },
                new Span { Text = "\n" },
                new Span { Text = "(weekly period limits for subjects)" },
                new Span { Text = "\n" },
                totalCaptionSpan,
                tallySpan,
                separatorSpan,
                limitSpan
            }
        };
        contentGrid.Children.Add(periodsLabel);

        // HeightRequest NaN leaves the height unset, so the list fills the 10* row it is placed in
        // and scrolls within it.
        var subjectCollectionView = new CollectionView
        {
            StyleId = "SubjectCollectionView",
            Margin = new Thickness(0, 10, 0, 5),
            VerticalScrollBarVisibility = ScrollBarVisibility.Always,
            HeightRequest = double.NaN,
            VerticalOptions = LayoutOptions.FillAndExpand,
            SelectionMode = SelectionMode.None
        };
        ((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("SubjectCollectionView", subjectCollectionView);
        Grid.SetRow(subjectCollectionView, 2);
        subjectCollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("SubjectRequirements", BindingMode.TwoWay));

        // The header scrolls with the list. Row 0 holds the optional pairing choice and row 1 the
        // column captions.
        var subjectHeader = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(1, GridUnitType.Star)),
                new RowDefinition(new GridLength(1, GridUnitType.Star))
            }
        };

        var pairingStack = new StackLayout { Orientation = StackOrientation.Horizontal };
        Grid.SetRow(pairingStack, 0);
        // The pairing option appears only for grades whose IsCompAndBioGroupable is true. The
        // checkbox writes GroupComputerAndBioTogether back to the grade.
        pairingStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCompAndBioGroupable", BindingMode.TwoWay));
        var pairingCheckBox = new CheckBox();
        pairingCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("GroupComputerAndBioTogether", BindingMode.TwoWay));
        pairingStack.Children.Add(pairingCheckBox);
        pairingStack.Children.Add(new Label { Text = "Computer and Biology are pairs" });
        subjectHeader.Children.Add(pairingStack);

        // The 2:1:1 star columns match CreateSubjectRequirementItem, so each caption lines up over
        // its entry column.
        var columnsGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star))
            },
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(10),
            BackgroundColor = Colors.Gray
        };
        Grid.SetRow(columnsGrid, 1);
        var columnsTap = new TapGestureRecognizer();
        columnsTap.Tapped += TapGestureRecognizer_Tapped;
        columnsGrid.GestureRecognizers.Add(columnsTap);

        var nameHeader = new Label { Text = "Name", FontAttributes = FontAttributes.Bold, TextColor = Colors.White };
        nameHeader.FontSize = Device.GetNamedSize(NamedSize.Small, nameHeader.GetType());
        Grid.SetColumn(nameHeader, 0);
        columnsGrid.Children.Add(nameHeader);

        var weeklyHeader = new Label
        {
            WidthRequest = 80,
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Center,
            Text = "Periods per Week",
            FontAttributes = FontAttributes.Bold,
            TextColor = Colors.White
        };
        weeklyHeader.FontSize = Device.GetNamedSize(NamedSize.Small, weeklyHeader.GetType());
        Grid.SetColumn(weeklyHeader, 1);
        columnsGrid.Children.Add(weeklyHeader);

        var dailyHeader = new Label
        {
            WidthRequest = 80,
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Center,
            Text = "Max Daily Periods",
            FontAttributes = FontAttributes.Bold,
            TextColor = Colors.White
        };
        dailyHeader.FontSize = Device.GetNamedSize(NamedSize.Small, dailyHeader.GetType());
        Grid.SetColumn(dailyHeader, 2);
        columnsGrid.Children.Add(dailyHeader);

        subjectHeader.Children.Add(columnsGrid);
        subjectCollectionView.Header = subjectHeader;
        // Rows come from the grade's SubjectRequirements, one subject per row.
        subjectCollectionView.ItemTemplate = new DataTemplate(CreateSubjectRequirementItem);
        contentGrid.Children.Add(subjectCollectionView);

        itemGrid.Children.Add(contentGrid);
        return itemGrid;
    }

    // toggles the grade through the command of the grades list
    private TapGestureRecognizer CreateToggleGesture()
    {
        var toggleTap = new TapGestureRecognizer();
        // The command is resolved on the grades list's binding context, not on the item. The
        // parameter "." passes the item's own grade object, so a single command knows which grade
        // was tapped.
        toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ToggleCommand", source: GradesCollectionView));
        toggleTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        toggleTap.Tapped += TapGestureRecognizer_Tapped;
        return toggleTap;
    }

    // colors the weekly tally against the weekly limit
    private MultiBinding CreateTallyColorBinding()
    {
        // The converter is looked up in the page's resources first, then in the application's. The
        // application lookup uses the indexer, which throws when the key is absent. If there is no
        // current application, the converter is null.
        object converter = Resources.TryGetValue("weeklyTallyToColorConverter", out var localConverter)
            ? localConverter
            : Application.Current?.Resources["weeklyTallyToColorConverter"];
        // The converter receives the values in binding order: the tally first, then the limit.
        return new MultiBinding
        {
            Converter = (IMultiValueConverter)converter,
            Bindings =
            {
                new Binding("WeeklyPeriodTally", BindingMode.TwoWay),
                new Binding("WeeklyPeriodLimit", BindingMode.TwoWay)
            }
        };
    }

    // IStoryBoardPage
    public View RootView { get; set; }

    private GenericStoryBoardPage _StoryBoardHostPage;
    public GenericStoryBoardPage StoryBoardHostPage
    {
        get => _StoryBoardHostPage;
        set => _StoryBoardHostPage = value;
    }

    /// <summary>
    /// Set only by PreLoadData; Next reads it to validate.
    /// </summary>
    TimeTableAutomationViewModel _ViewModel;

    /// <summary>
    /// Loads the requirements of the grades chosen in the step before and shows them.
    /// </summary>
    public async Task PreLoadData(object Model)
    {
        // Model must be a TimeTableAutomationViewModel. Any other type leaves _ViewModel null, and
        // the request below then dereferences it.
        _ViewModel = Model as TimeTableAutomationViewModel;
        BindingContext = _ViewModel;

        // The grade levels picked earlier are posted to the endpoint, with the branch id in the
        // route and the stored user's JWT. The reply is a list of per-grade requirements.
        var response = await StaticReferences.HttpCommsObject.PostEntityGetEntity<List<string>, List<TimeTableAutoGradeReqs>>(_ViewModel.GradeGroupLevels,
            $"TimeTables/GetGradeRequirementsForTimeTableAutomation/{_ViewModel.BranchId}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        // When the reply has no object, GradeGroups keeps whatever it held before. This step then
        // validates that older list.
        if (response.Object != null)
        {
            // Replacing GradeGroups gives the list its grades, each rendered through
            // CreateGradeOptionsItem.
            _ViewModel.GradeGroups = response.Object;
        }
    }

    /// <summary>
    /// Every grade's periods must add up to the weekly limit, and its days and subjects must be
    /// valid.
    /// </summary>
    public async Task<bool> Next()
    {
        // The null test comes first, so IsGradeListCorrect runs only on a loaded list. A missing
        // list gets the same alert as an invalid one.
        if (_ViewModel?.GradeGroups == null || !_ViewModel.IsGradeListCorrect())
        {
            // The alert is shown through the host page, not this page. Returning false after it
            // refuses the move.
            await StoryBoardHostPage.DisplayAlert("Grade Options", "Please make each grade's required periods add up to its weekly periods.", "Ok");
            return false;
        }
        return true;
    }

    public async Task<bool> Back()
    {
        return true;
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }

    // one day of a grade's recess schedule: the day and the period after which recess happens
    private object CreateDailyScheduleItem()
    {
        // Each cell stacks a day's short name above an entry for the period after which recess
        // starts.
        var dayStack = new VerticalStackLayout { Margin = new Thickness(5) };
        var dayLabel = new Label { HorizontalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };
        dayLabel.SetBinding(Label.TextProperty, new Binding("ShortDayName"));
        dayStack.Children.Add(dayLabel);
        var recessEntry = new Entry { Keyboard = Keyboard.Numeric, HorizontalTextAlignment = TextAlignment.Center };
        // The path reaches into each day's CreationSettingsViewModel, so edits write
        // LastPeriodBeforeRecess there. The numeric keyboard only changes the on-screen keys;
        // typed text still goes through the binding's conversion.
        recessEntry.SetBinding(Entry.TextProperty, new Binding("CreationSettingsViewModel.LastPeriodBeforeRecess", BindingMode.TwoWay));
        dayStack.Children.Add(recessEntry);
        return dayStack;
    }

    // one subject of a grade: name, periods per week and most periods a day, in the 2:1:1 columns
    private object CreateSubjectRequirementItem()
    {
        // The columns mirror the 2:1:1 caption grid in the list header, and the margin matches its
        // 10-unit side margin.
        var subjectGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(1, GridUnitType.Star))
            },
            Margin = new Thickness(10, 0)
        };
        var nameLabel = new Label { VerticalOptions = LayoutOptions.Center };
        nameLabel.SetBinding(Label.TextProperty, new Binding("SubjectName"));
        subjectGrid.Add(nameLabel, 0, 0);
        var weeklyEntry = new Entry { Keyboard = Keyboard.Numeric, HorizontalTextAlignment = TextAlignment.Center };
        // Both entries are two-way, so edits write back to each requirement's TargetWeeklyPeriods
        // and MaxDailyPeriods.
        weeklyEntry.SetBinding(Entry.TextProperty, new Binding("TargetWeeklyPeriods", BindingMode.TwoWay));
        subjectGrid.Add(weeklyEntry, 1, 0);
        var dailyEntry = new Entry { Keyboard = Keyboard.Numeric, HorizontalTextAlignment = TextAlignment.Center };
        dailyEntry.SetBinding(Entry.TextProperty, new Binding("MaxDailyPeriods", BindingMode.TwoWay));
        subjectGrid.Add(dailyEntry, 2, 0);
        return subjectGrid;
    }
}
