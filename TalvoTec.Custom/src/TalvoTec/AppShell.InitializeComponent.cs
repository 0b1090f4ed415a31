/*
 * Builds AppShell's navigation tree, look and named element references in code. The flyout colour
 * and the tab bar colours come from the "LightGoldRodYellow" and "Primary" application resources.
 * Two template loaders get the root name scope plus four nested scopes. Each named element is
 * stored in a field below and registered in the shared scope under the same string. The partial
 * class must define MainShell_Loaded and the four Clicked handlers attached here, or it will not
 * compile.
 */
#pragma warning disable
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using NameScope = Microsoft.Maui.Controls.Internals.NameScope;

namespace TalvoTec;

public partial class AppShell : global::Microsoft.Maui.Controls.Shell
{
    /// <summary>
    /// Points back at the shell itself, registered as "MainShell", so a lookup by that name
    /// resolves to this instance.
    /// </summary>
    private global::TalvoTec.AppShell MainShell;
    /// <summary>
    /// Hidden in two ways, with IsVisible false and FlyoutItemIsVisible false. Its two unnamed
    /// wizard pages are reachable only through its Items list.
    /// </summary>
    private FlyoutItem FirstTimeFlyoutItems;
    private ShellContent WelcomeShellContent;
    /// <summary>
    /// Starts with IsVisible false but keeps the default FlyoutItemIsVisible. Once it is shown,
    /// AsMultipleItems lists each child tab in the flyout.
    /// </summary>
    private FlyoutItem SteadyStateFlyoutItems;
    /// <summary>
    /// All six children share the title "Home" and the same icon. Only their routes and their
    /// IsVisible values tell them apart.
    /// </summary>
    private Tab HomePagesTabItem;
    private ShellContent ParentHomePageShell;
    private ShellContent BranchSummaryHomePageShell;
    private ShellContent GeneralUserHomePageShell;
    private ShellContent TeacherHomePageShell;
    private ShellContent AdministratorHomePageShell;
    private ShellContent AccountantHomePageShell;
    /// <summary>
    /// FlyoutItemIsVisible false keeps this page in the section's items but leaves it out of the
    /// flyout list.
    /// </summary>
    private ShellContent eCommShoppingModeShellContent;
    private ShellContent NotificationsShellContent;
    private ShellContent LearningShellContent;
    /// <summary>
    /// Starts with IsVisible false, unlike the other steady-state pages, so it stays hidden until
    /// changed through this field.
    /// </summary>
    private ShellContent TuitionsShellContent;
    private ShellContent CheckoutShellContent;
    private FlyoutItem LoginFlyoutItems;
    private ShellContent LoginPageShell;
    /// <summary>
    /// The only top-level item set visible at startup. AsSingleItem with FlyoutItemIsVisible false
    /// keeps it out of the flyout.
    /// </summary>
    private FlyoutItem InterimFlyoutItems;
    private ShellContent InterimPageShell;
    /// <summary>
    /// Kept in a field, unlike the About Us and Contact Us items, so this menu entry can be changed
    /// by reference after construction.
    /// </summary>
    private MenuItem SwitchRoleMenuItem;
    private MenuItem OrdersMenuItem;

    /// <summary>
    /// Builds the whole shell: a first-run wizard, a steady-state set of tabs, login and interim
    /// startup items, and four menu entries, each added to Items in that order. Every item except
    /// the interim one is created with IsVisible false, so a startup page is the only thing shown
    /// until code elsewhere switches items on. In the Home tab only ParentHomePage starts visible
    /// and the other five role dashboards start hidden. The MemberNotNull list must name every
    /// field assigned here; a named element added without an entry there, or renamed without
    /// updating its RegisterElementName string, breaks null analysis or lookup by name.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.MainShell))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.FirstTimeFlyoutItems))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.WelcomeShellContent))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.SteadyStateFlyoutItems))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.HomePagesTabItem))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.ParentHomePageShell))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.BranchSummaryHomePageShell))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.GeneralUserHomePageShell))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.TeacherHomePageShell))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.AdministratorHomePageShell))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.AccountantHomePageShell))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.eCommShoppingModeShellContent))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.NotificationsShellContent))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.LearningShellContent))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.TuitionsShellContent))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.CheckoutShellContent))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.LoginFlyoutItems))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.LoginPageShell))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.InterimFlyoutItems))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.InterimPageShell))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.SwitchRoleMenuItem))]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(global::TalvoTec.AppShell.OrdersMenuItem))]
    private void InitializeComponent()
    {
        NameScope nameScope = NameScope.GetNameScope(this) as NameScope ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);
        NameScope nameScope16 = new NameScope();
        NameScope nameScope26 = new NameScope();
        NameScope nameScope29 = new NameScope();
        NameScope nameScope32 = new NameScope();

        void RegisterElementName(string name, Element element)
        {
            ((global::Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName(name, element);
            if (element.StyleId == null)
                element.StyleId = name;
        }

        MainShell = this;
        RegisterElementName("MainShell", this);

        FlyoutBehavior = FlyoutBehavior.Flyout;
        SetValue(Shell.FlyoutBackgroundColorProperty, Application.Current.Resources["LightGoldRodYellow"]);
        FlyoutHeaderBehavior = FlyoutHeaderBehavior.CollapseOnScroll;
        Loaded += MainShell_Loaded;

        FlyoutHeader = new Image
        {
            Source = ImageSource.FromFile("applogo_transparent.png"),
            HeightRequest = 200d,
            WidthRequest = 200d,
            Aspect = Aspect.AspectFill,
        };

        Resources.Add("textToBoolConverter", new Custom.Converters.TextToBooleanConverter());

        var tabBarStyle = new Style(typeof(TabBar));

        var tabBarBackgroundColor = new OnPlatform<Color>
        {
            Default = (Color)Application.Current.Resources["Primary"],
        };
        tabBarBackgroundColor.Platforms.Add(new On
        {
            Platform = new List<string>(1) { "WinUI" },
            Value = Application.Current.Resources["Primary"],
        });
        tabBarStyle.Setters.Add(new Setter { Property = Shell.TabBarBackgroundColorProperty, Value = tabBarBackgroundColor });
        tabBarStyle.Setters.Add(new Setter { Property = Shell.TabBarTitleColorProperty, Value = Colors.Gold });
        tabBarStyle.Setters.Add(new Setter { Property = Shell.TabBarUnselectedColorProperty, Value = Colors.White });

        var tabBarForegroundColor = new OnPlatform<Color>
        {
            Default = Colors.Gold,
        };
        tabBarForegroundColor.Platforms.Add(new On
        {
            Platform = new List<string>(1) { "WinUI" },
            Value = "Gold",
        });
        tabBarStyle.Setters.Add(new Setter { Property = Shell.TabBarForegroundColorProperty, Value = tabBarForegroundColor });
        Style = tabBarStyle;

        var itemTemplate = new DataTemplate();
        itemTemplate.LoadTemplate = new ItemTemplateLoader
        {
            _scope0 = nameScope,
            _scope1 = nameScope,
            _scope2 = nameScope,
            _scope3 = nameScope,
            _scope4 = nameScope,
            _scope5 = nameScope,
            _scope6 = nameScope,
            _scope7 = nameScope,
            _scope8 = nameScope,
            _scope9 = nameScope,
            _scope10 = nameScope,
            _scope11 = nameScope,
            _scope12 = nameScope,
            _scope13 = nameScope,
            _scope14 = nameScope,
            _scope15 = nameScope,
            _scope16 = nameScope16,
            _scope17 = nameScope16,
            _scope18 = nameScope16,
            _scope19 = nameScope16,
            _scope20 = nameScope16,
            _scope21 = nameScope16,
            _scope22 = nameScope16,
            _scope23 = nameScope16,
            _scope24 = nameScope16,
            _scope25 = nameScope16,
            _scope26 = nameScope26,
            _scope27 = nameScope26,
            _scope28 = nameScope26,
            _scope29 = nameScope29,
            _scope30 = nameScope29,
            _scope31 = nameScope29,
            _scope32 = nameScope32,
            _scope33 = nameScope32,
            _scope34 = nameScope32,
            _scope35 = nameScope32,
            _scope36 = nameScope32,
            _scope37 = nameScope32,
            _scope38 = nameScope32,
            _scope39 = nameScope32,
            _scope40 = nameScope,
            _scope41 = nameScope,
            _scope42 = nameScope,
            _scope43 = nameScope,
            _scope44 = nameScope,
            _scope45 = nameScope,
            _scope46 = nameScope,
            _scope47 = nameScope,
            _scope48 = nameScope,
            _scope49 = nameScope,
            _scope50 = nameScope,
            _scope51 = nameScope,
            _scope52 = nameScope,
            _scope53 = nameScope,
            _scope54 = nameScope,
            _scope55 = nameScope,
            _scope56 = nameScope,
            _scope57 = nameScope,
            _scope58 = nameScope,
            _scope59 = nameScope,
            _scope60 = nameScope,
            _scope61 = nameScope,
            _scope62 = nameScope,
            _scope63 = nameScope,
            _scope64 = nameScope,
            _scope65 = nameScope,
            _scope66 = nameScope,
            _scope67 = nameScope,
            _scope68 = nameScope,
            _scope69 = nameScope,
            _scope70 = nameScope,
            _scope71 = nameScope,
            _scope72 = nameScope,
            _scope73 = nameScope,
            _scope74 = nameScope,
            _scope75 = nameScope,
            _scope76 = nameScope,
            _scope77 = nameScope,
            _scope78 = nameScope,
            _scope79 = nameScope,
            _scope80 = nameScope,
            _scope81 = nameScope,
            _scope82 = nameScope,
            _scope83 = nameScope,
            _scope84 = nameScope,
            _scope85 = nameScope,
            _scope86 = nameScope,
            _scope87 = nameScope,
            _scope88 = nameScope,
            _scope89 = nameScope,
            _scope90 = nameScope,
            _scope91 = nameScope,
            _scope92 = nameScope,
            _scope93 = nameScope,
            _scope94 = nameScope,
            _scope95 = nameScope,
            _scope96 = nameScope,
            _scope97 = nameScope,
            _scope98 = nameScope,
            _scope99 = nameScope,
            _scope100 = nameScope,
            _scope101 = nameScope,
            _scope102 = nameScope,
            _scope103 = nameScope,
            _scope104 = nameScope,
            _scope105 = nameScope,
            _scope106 = nameScope,
            _scope107 = nameScope,
            _scope108 = nameScope,
            _scope109 = nameScope,
            _scope110 = nameScope,
            _scope111 = nameScope,
            _scope112 = nameScope,
            _scope113 = nameScope,
            _scope114 = nameScope,
            _scope115 = nameScope,
            _scope116 = nameScope,
            _scope117 = nameScope,
            _scope118 = nameScope,
            _scope119 = nameScope,
            _scope120 = nameScope,
            _scope121 = nameScope,
            _scope122 = nameScope,
            _scope123 = nameScope,
            _scope124 = nameScope,
            _scope125 = nameScope,
            _scope126 = nameScope,
            _scope127 = nameScope,
            _scope128 = nameScope,
            _scope129 = nameScope,
            _scope130 = nameScope,
            _scope131 = nameScope,
            _scope132 = nameScope,
            _scope133 = nameScope,
            _scope134 = nameScope,
            _scope135 = nameScope,
            _scope136 = nameScope,
            _scope137 = nameScope,
            _scope138 = nameScope,
            _scope139 = nameScope,
            _scope140 = nameScope,
            _scope141 = nameScope,
            _scope142 = nameScope,
            _scope143 = nameScope,
            _scope144 = nameScope,
            _scope145 = nameScope,
            _scope146 = nameScope,
            _scope147 = nameScope,
            _scope148 = nameScope,
            _scope149 = nameScope,
            _scope150 = nameScope,
            _scope151 = nameScope,
            _scope152 = nameScope,
            _scope153 = nameScope,
            _scope154 = nameScope,
            _scope155 = nameScope,
            _scope156 = nameScope,
            _scope157 = nameScope,
            _scope158 = nameScope,
            _scope159 = nameScope,
            _scope160 = nameScope,
            _scope161 = nameScope,
            _scope162 = nameScope,
            _scope163 = nameScope,
            _scope164 = nameScope,
            _scope165 = nameScope,
            _scope166 = nameScope,
            _scope167 = nameScope,
            _scope168 = nameScope,
            _scope169 = nameScope,
            _scope170 = nameScope,
            _scope171 = nameScope,
            _scope172 = nameScope,
            _scope173 = nameScope,
            _scope174 = nameScope,
            _scope175 = nameScope,
            _scope176 = nameScope,
            _scope177 = nameScope,
            _scope178 = nameScope,
            _scope179 = nameScope,
            _scope180 = nameScope,
            _scope181 = nameScope,
            _scope182 = nameScope,
            _scope183 = nameScope,
            _scope184 = nameScope,
            _scope185 = nameScope,
            _scope186 = nameScope,
            _scope187 = nameScope,
            _scope188 = nameScope,
            _scope189 = nameScope,
            _scope190 = nameScope,
            _scope191 = nameScope,
            _scope192 = nameScope,
            _scope193 = nameScope,
            _scope194 = nameScope,
            _scope195 = nameScope,
            _scope196 = nameScope,
            parentValues = new object[] { itemTemplate, this },
            root = this,
        }.LoadDataTemplate;
        ItemTemplate = itemTemplate;

        var menuItemTemplate = new DataTemplate();
        menuItemTemplate.LoadTemplate = new MenuItemTemplateLoader
        {
            _scope0 = nameScope,
            _scope1 = nameScope,
            _scope2 = nameScope,
            _scope3 = nameScope,
            _scope4 = nameScope,
            _scope5 = nameScope,
            _scope6 = nameScope,
            _scope7 = nameScope,
            _scope8 = nameScope,
            _scope9 = nameScope,
            _scope10 = nameScope,
            _scope11 = nameScope,
            _scope12 = nameScope,
            _scope13 = nameScope,
            _scope14 = nameScope,
            _scope15 = nameScope,
            _scope16 = nameScope16,
            _scope17 = nameScope16,
            _scope18 = nameScope16,
            _scope19 = nameScope16,
            _scope20 = nameScope16,
            _scope21 = nameScope16,
            _scope22 = nameScope16,
            _scope23 = nameScope16,
            _scope24 = nameScope16,
            _scope25 = nameScope16,
            _scope26 = nameScope26,
            _scope27 = nameScope26,
            _scope28 = nameScope26,
            _scope29 = nameScope29,
            _scope30 = nameScope29,
            _scope31 = nameScope29,
            _scope32 = nameScope32,
            _scope33 = nameScope32,
            _scope34 = nameScope32,
            _scope35 = nameScope32,
            _scope36 = nameScope32,
            _scope37 = nameScope32,
            _scope38 = nameScope32,
            _scope39 = nameScope32,
            _scope40 = nameScope,
            _scope41 = nameScope,
            _scope42 = nameScope,
            _scope43 = nameScope,
            _scope44 = nameScope,
            _scope45 = nameScope,
            _scope46 = nameScope,
            _scope47 = nameScope,
            _scope48 = nameScope,
            _scope49 = nameScope,
            _scope50 = nameScope,
            _scope51 = nameScope,
            _scope52 = nameScope,
            _scope53 = nameScope,
            _scope54 = nameScope,
            _scope55 = nameScope,
            _scope56 = nameScope,
            _scope57 = nameScope,
            _scope58 = nameScope,
            _scope59 = nameScope,
            _scope60 = nameScope,
            _scope61 = nameScope,
            _scope62 = nameScope,
            _scope63 = nameScope,
            _scope64 = nameScope,
            _scope65 = nameScope,
            _scope66 = nameScope,
            _scope67 = nameScope,
            _scope68 = nameScope,
            _scope69 = nameScope,
            _scope70 = nameScope,
            _scope71 = nameScope,
            _scope72 = nameScope,
            _scope73 = nameScope,
            _scope74 = nameScope,
            _scope75 = nameScope,
            _scope76 = nameScope,
            _scope77 = nameScope,
            _scope78 = nameScope,
            _scope79 = nameScope,
            _scope80 = nameScope,
            _scope81 = nameScope,
            _scope82 = nameScope,
            _scope83 = nameScope,
            _scope84 = nameScope,
            _scope85 = nameScope,
            _scope86 = nameScope,
            _scope87 = nameScope,
            _scope88 = nameScope,
            _scope89 = nameScope,
            _scope90 = nameScope,
            _scope91 = nameScope,
            _scope92 = nameScope,
            _scope93 = nameScope,
            _scope94 = nameScope,
            _scope95 = nameScope,
            _scope96 = nameScope,
            _scope97 = nameScope,
            _scope98 = nameScope,
            _scope99 = nameScope,
            _scope100 = nameScope,
            _scope101 = nameScope,
            _scope102 = nameScope,
            _scope103 = nameScope,
            _scope104 = nameScope,
            _scope105 = nameScope,
            _scope106 = nameScope,
            _scope107 = nameScope,
            _scope108 = nameScope,
            _scope109 = nameScope,
            _scope110 = nameScope,
            _scope111 = nameScope,
            _scope112 = nameScope,
            _scope113 = nameScope,
            _scope114 = nameScope,
            _scope115 = nameScope,
            _scope116 = nameScope,
            _scope117 = nameScope,
            _scope118 = nameScope,
            _scope119 = nameScope,
            _scope120 = nameScope,
            _scope121 = nameScope,
            _scope122 = nameScope,
            _scope123 = nameScope,
            _scope124 = nameScope,
            _scope125 = nameScope,
            _scope126 = nameScope,
            _scope127 = nameScope,
            _scope128 = nameScope,
            _scope129 = nameScope,
            _scope130 = nameScope,
            _scope131 = nameScope,
            _scope132 = nameScope,
            _scope133 = nameScope,
            _scope134 = nameScope,
            _scope135 = nameScope,
            _scope136 = nameScope,
            _scope137 = nameScope,
            _scope138 = nameScope,
            _scope139 = nameScope,
            _scope140 = nameScope,
            _scope141 = nameScope,
            _scope142 = nameScope,
            _scope143 = nameScope,
            _scope144 = nameScope,
            _scope145 = nameScope,
            _scope146 = nameScope,
            _scope147 = nameScope,
            _scope148 = nameScope,
            _scope149 = nameScope,
            _scope150 = nameScope,
            _scope151 = nameScope,
            _scope152 = nameScope,
            _scope153 = nameScope,
            _scope154 = nameScope,
            _scope155 = nameScope,
            _scope156 = nameScope,
            _scope157 = nameScope,
            _scope158 = nameScope,
            _scope159 = nameScope,
            _scope160 = nameScope,
            _scope161 = nameScope,
            _scope162 = nameScope,
            _scope163 = nameScope,
            _scope164 = nameScope,
            _scope165 = nameScope,
            _scope166 = nameScope,
            _scope167 = nameScope,
            _scope168 = nameScope,
            _scope169 = nameScope,
            _scope170 = nameScope,
            _scope171 = nameScope,
            _scope172 = nameScope,
            _scope173 = nameScope,
            _scope174 = nameScope,
            _scope175 = nameScope,
            _scope176 = nameScope,
            _scope177 = nameScope,
            _scope178 = nameScope,
            _scope179 = nameScope,
            _scope180 = nameScope,
            _scope181 = nameScope,
            _scope182 = nameScope,
            _scope183 = nameScope,
            _scope184 = nameScope,
            _scope185 = nameScope,
            _scope186 = nameScope,
            _scope187 = nameScope,
            _scope188 = nameScope,
            _scope189 = nameScope,
            _scope190 = nameScope,
            _scope191 = nameScope,
            _scope192 = nameScope,
            _scope193 = nameScope,
            _scope194 = nameScope,
            _scope195 = nameScope,
            _scope196 = nameScope,
            parentValues = new object[] { menuItemTemplate, this },
            root = this,
        }.LoadDataTemplate;
        MenuItemTemplate = menuItemTemplate;

        FirstTimeFlyoutItems = new FlyoutItem
        {
            FlyoutDisplayOptions = FlyoutDisplayOptions.AsMultipleItems,
            FlyoutItemIsVisible = false,
            Route = "FirstTimeFlyoutRoute",
        };
        FirstTimeFlyoutItems.SetValue(FlyoutItem.IsVisibleProperty, false);
        RegisterElementName("FirstTimeFlyoutItems", FirstTimeFlyoutItems);

        WelcomeShellContent = new ShellContent
        {
            Title = "Setup Wizard",
            ContentTemplate = new DataTemplate(typeof(Custom.AccountTemplates.Views.StoryBoards.FirstUse.WelcomePage)),
            Route = "WelcomePage",
        };
        RegisterElementName("WelcomeShellContent", WelcomeShellContent);
        FirstTimeFlyoutItems.Items.Add(WelcomeShellContent);

        var startupAccountQueryShellContent = new ShellContent
        {
            Title = "Setup Wizard",
            Icon = ImageSource.FromFile("dotnet_bot.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.Pages.StoryBoards.StartupAccountQueryPage)),
            Route = "StartupAccountQueryPage",
        };
        FirstTimeFlyoutItems.Items.Add(startupAccountQueryShellContent);

        var simpleStartupStoryboardShellContent = new ShellContent
        {
            Title = "Setup Wizard",
            Icon = ImageSource.FromFile("dotnet_bot.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.Pages.StoryBoards.SimpleStartupStoryBoardPage)),
            Route = "SimpleStartupStoryBoardPage",
        };
        FirstTimeFlyoutItems.Items.Add(simpleStartupStoryboardShellContent);
        Items.Add(FirstTimeFlyoutItems);

        SteadyStateFlyoutItems = new FlyoutItem
        {
            FlyoutDisplayOptions = FlyoutDisplayOptions.AsMultipleItems,
            Route = "SteadyStateFlyoutRoute",
        };
        SteadyStateFlyoutItems.SetValue(FlyoutItem.IsVisibleProperty, false);
        RegisterElementName("SteadyStateFlyoutItems", SteadyStateFlyoutItems);

        HomePagesTabItem = new Tab
        {
            Route = "HomePage",
            Icon = ImageSource.FromFile("outlined_home.png"),
            Title = "Home",
        };
        RegisterElementName("HomePagesTabItem", HomePagesTabItem);

        ParentHomePageShell = new ShellContent
        {
            Title = "Home",
            Icon = ImageSource.FromFile("outlined_home.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.Pages.Home.ParentHomePage)),
            Route = "ParentHomePage",
            IsVisible = true,
        };
        RegisterElementName("ParentHomePageShell", ParentHomePageShell);
        HomePagesTabItem.Items.Add(ParentHomePageShell);

        BranchSummaryHomePageShell = new ShellContent
        {
            Title = "Home",
            Icon = ImageSource.FromFile("outlined_home.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.Pages.Home.Dashboards.Branches.BranchSummaryHomePage)),
            Route = "BranchSummaryHomePage",
            IsVisible = false,
        };
        RegisterElementName("BranchSummaryHomePageShell", BranchSummaryHomePageShell);
        HomePagesTabItem.Items.Add(BranchSummaryHomePageShell);

        GeneralUserHomePageShell = new ShellContent
        {
            Title = "Home",
            Icon = ImageSource.FromFile("outlined_home.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.Pages.Home.GeneralUserHomePage)),
            Route = "GeneralUserHomePage",
            IsVisible = false,
        };
        RegisterElementName("GeneralUserHomePageShell", GeneralUserHomePageShell);
        HomePagesTabItem.Items.Add(GeneralUserHomePageShell);

        TeacherHomePageShell = new ShellContent
        {
            Title = "Home",
            Icon = ImageSource.FromFile("outlined_home.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.Pages.Home.TeacherHomePage)),
            Route = "TeacherHomePage",
            IsVisible = false,
        };
        RegisterElementName("TeacherHomePageShell", TeacherHomePageShell);
        HomePagesTabItem.Items.Add(TeacherHomePageShell);

        AdministratorHomePageShell = new ShellContent
        {
            Title = "Home",
            Icon = ImageSource.FromFile("outlined_home.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.Pages.Home.AdministratorHomePage)),
            Route = "AdministratorHomePage",
            IsVisible = false,
        };
        RegisterElementName("AdministratorHomePageShell", AdministratorHomePageShell);
        HomePagesTabItem.Items.Add(AdministratorHomePageShell);

        AccountantHomePageShell = new ShellContent
        {
            Title = "Home",
            Icon = ImageSource.FromFile("outlined_home.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.Pages.Home.AccountantHomePage)),
            Route = "AccountantHomePage",
            IsVisible = false,
        };
        RegisterElementName("AccountantHomePageShell", AccountantHomePageShell);
        HomePagesTabItem.Items.Add(AccountantHomePageShell);
        SteadyStateFlyoutItems.Items.Add(HomePagesTabItem);

        var accountInfoTab = new Tab
        {
            Title = "Account",
            Route = "AccountInfoTab",
            Icon = ImageSource.FromFile("outlined_person.png"),
        };
        var accountsPage = new ShellContent
        {
            Title = "Accounts",
            ContentTemplate = new DataTemplate(typeof(Custom.AccountTemplates.Views.AccountInfoHomePage)),
            Route = "AccountInfoHomePage",
        };
        accountInfoTab.Items.Add(accountsPage);
        SteadyStateFlyoutItems.Items.Add(accountInfoTab);

        eCommShoppingModeShellContent = new ShellContent
        {
            Title = "Store",
            Icon = ImageSource.FromFile("outlined_shop.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.Pages.eCommerce.ShoppingModeSelectionPage)),
            Route = "ShoppingModeSelectionPage",
            FlyoutItemIsVisible = false,
        };
        RegisterElementName("eCommShoppingModeShellContent", eCommShoppingModeShellContent);
        SteadyStateFlyoutItems.Items.Add(eCommShoppingModeShellContent);

        NotificationsShellContent = new ShellContent
        {
            Title = "Notifications",
            Icon = ImageSource.FromFile("outlined_notification.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.AccountTemplates.Views.NotificationsPage)),
            Route = "NotificationsPage",
        };
        RegisterElementName("NotificationsShellContent", NotificationsShellContent);
        SteadyStateFlyoutItems.Items.Add(NotificationsShellContent);

        LearningShellContent = new ShellContent
        {
            Title = "Learning",
            Icon = ImageSource.FromFile("outlined_bulb.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.Pages.Home.LearningHomePage)),
            Route = "LearningPage",
        };
        RegisterElementName("LearningShellContent", LearningShellContent);
        SteadyStateFlyoutItems.Items.Add(LearningShellContent);

        TuitionsShellContent = new ShellContent
        {
            Title = "Tutor Connect",
            IsVisible = false,
            Icon = ImageSource.FromFile("outlined_student_hat.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.Pages.Home.TuitionsHomePage)),
            Route = "TuitionsPage",
        };
        RegisterElementName("TuitionsShellContent", TuitionsShellContent);
        SteadyStateFlyoutItems.Items.Add(TuitionsShellContent);

        CheckoutShellContent = new ShellContent
        {
            Title = "Checkout",
            Icon = ImageSource.FromFile("cart_empty.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.Pages.eCommerce.CheckoutPage)),
            Route = "CheckoutPage",
        };
        RegisterElementName("CheckoutShellContent", CheckoutShellContent);
        SteadyStateFlyoutItems.Items.Add(CheckoutShellContent);
        Items.Add(SteadyStateFlyoutItems);

        LoginFlyoutItems = new FlyoutItem
        {
            FlyoutDisplayOptions = FlyoutDisplayOptions.AsMultipleItems,
            FlyoutItemIsVisible = false,
            Route = "LoginFlyOutRoute",
        };
        LoginFlyoutItems.SetValue(FlyoutItem.IsVisibleProperty, false);
        RegisterElementName("LoginFlyoutItems", LoginFlyoutItems);

        LoginPageShell = new ShellContent
        {
            Title = "",
            Icon = ImageSource.FromFile("dotnet_bot.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.AccountTemplates.Views.LoginPage)),
            Route = "LoginPage",
        };
        RegisterElementName("LoginPageShell", LoginPageShell);
        LoginFlyoutItems.Items.Add(LoginPageShell);
        Items.Add(LoginFlyoutItems);

        InterimFlyoutItems = new FlyoutItem
        {
            FlyoutDisplayOptions = FlyoutDisplayOptions.AsSingleItem,
            FlyoutItemIsVisible = false,
            Route = "InterimPageFlyOutRoute",
        };
        InterimFlyoutItems.SetValue(FlyoutItem.IsVisibleProperty, true);
        RegisterElementName("InterimFlyoutItems", InterimFlyoutItems);

        InterimPageShell = new ShellContent
        {
            Title = "",
            Icon = ImageSource.FromFile("dotnet_bot.png"),
            ContentTemplate = new DataTemplate(typeof(Custom.AccountTemplates.Views.InterimStartupPage)),
            Route = "InterimStartupPage",
        };
        RegisterElementName("InterimPageShell", InterimPageShell);
        InterimFlyoutItems.Items.Add(InterimPageShell);
        Items.Add(InterimFlyoutItems);

        SwitchRoleMenuItem = new MenuItem
        {
            Text = "Switch Roles",
            IconImageSource = ImageSource.FromFile("switch_roles.png"),
        };
        RegisterElementName("SwitchRoleMenuItem", SwitchRoleMenuItem);
        SwitchRoleMenuItem.Clicked += SwitchRoleMenuItem_Clicked;
        Items.Add(SwitchRoleMenuItem);

        var aboutUsMenuItem = new MenuItem
        {
            Text = "About Us",
            IconImageSource = ImageSource.FromFile("info.png"),
        };
        aboutUsMenuItem.Clicked += AboutUsMenuItem_Clicked;
        Items.Add(aboutUsMenuItem);

        var contactUsMenuItem = new MenuItem
        {
            Text = "Contact Us",
            IconImageSource = ImageSource.FromFile("outlined_phone.png"),
        };
        contactUsMenuItem.Clicked += ContactUsMenuItem_Clicked;
        Items.Add(contactUsMenuItem);

        OrdersMenuItem = new MenuItem
        {
            Text = "Orders",
            IconImageSource = ImageSource.FromFile("delivery_van.png"),
        };
        RegisterElementName("OrdersMenuItem", OrdersMenuItem);
        OrdersMenuItem.Clicked += OrdersMenuItem_Clicked;
        Items.Add(OrdersMenuItem);
    }
}
