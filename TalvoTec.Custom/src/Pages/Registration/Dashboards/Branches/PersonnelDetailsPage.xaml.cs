/*
 * Shows one stakeholder's profile, a score disc and a list of performance metrics. The constructor
 * binds the profile to the stakeholder, attaches the metric collection to the list and picks the
 * title from the stakeholder type. The score disc is drawn once the page has loaded.
 * FetchPersonData fills the list only in mockup mode, using the stakeholder's own metrics.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using TalvoTec.Custom.Drawables;
using TalvoTec.Custom.Pages.Home.Dashboards.Branches;
using TalvoTec.Custom.Pages.SubViews.Common;
using TalvoTec.Custom.ViewModels.Dashboards.Branches;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using System.Collections.ObjectModel;
using System.Data;

namespace TalvoTec.Custom.Pages.Registration.Dashboards.Branches;

public partial class PersonnelDetailsPage : ContentPage
{
    private StakeholderModel _Stakeholder;
    private GraphicsView? ConnectionCanvas;
    /// <summary>
    /// Bound once as the list's ItemsSource, so later updates go into this same instance.
    /// </summary>
    private ObservableCollection<PerformanceMetricViewModel> elements = new ObservableCollection<PerformanceMetricViewModel>();

    public PersonnelDetailsPage(StakeholderModel stakeholder)
    {
        InitializeComponent();
        _Stakeholder = stakeholder;

        profileBubble.BindingContext = _Stakeholder;

        mainCollectionView.ItemsSource = elements;
        this.Loaded += PersonnelDetailsPage_Loaded;

        if (stakeholder.StakeholderType == StakeholderTypes.SUBSIDIARY)
            this.Title = "Campus Details";
        else
            this.Title = "Person Details";
    }

    private void PersonnelDetailsPage_Loaded(object? sender, EventArgs e)
    {
        if (_Stakeholder == null)
            return;
        
        // A score such as "72.5%" becomes 72.5 once the percent sign is stripped. Text that still
        // fails to parse leaves the disc at 0.
        double scorePercentage = 0;
        if (double.TryParse(_Stakeholder.Score.Replace("%", ""), out var score))
            scorePercentage = score;

        progressDisc.Drawable = new DiscDrawable
        {
            ProgressPercent = scorePercentage,
            Thresholds = new float[] { 50f, 70f, 80f, 100f },
            StrokeThickness = 10
        };

        // Forces the GraphicsView to redraw with the newly assigned drawable.
        progressDisc.Invalidate();
    }

    /// <summary>
    /// Subclasses may override this. Outside mockup mode it yields null, which FetchPersonData
    /// treats as nothing to show.
    /// </summary>
    protected virtual List<PerformanceMetricDto>? FetchPersonSpecificData()
    {
        if (BranchSummaryHomePage.UseMockup)
            return _Stakeholder.PerformanceMetrics;

        return null;
    }

    public void FetchPersonData()
    {
        List<PerformanceMetricViewModel>? response = null;

        // Each DTO is turned into a view model through CreateInstance and then Initialize. Outside
        // mockup mode, response stays null.
        if (BranchSummaryHomePage.UseMockup)
            response = FetchPersonSpecificData()?.Select(m => ((PerformanceMetricViewModel)m.CreateInstance<PerformanceMetricViewModel>()!).Initialize()!)?.Cast<PerformanceMetricViewModel>().ToList();

        // A null response leaves the current list untouched. Otherwise the bound collection is
        // refreshed instead of ItemsSource being replaced.
        if (response != null)
            AppHelper.RefreshCollection(elements, response);
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
    }
}
