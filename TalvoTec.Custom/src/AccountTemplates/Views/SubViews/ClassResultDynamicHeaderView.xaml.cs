/*
 * Shows the header row of a class results table and keeps its scrolling in step with other
 * collection views. Every instance shares one static list of registered views. Scrolling the
 * header scrolls each registered view to the same centered item. It also builds the header texts
 * for an HTML export.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.Interfaces;
using System.Collections;
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class ClassResultDynamicHeaderView : IHtmlHeaderDisplayEntity
{

    public static List<CollectionView> CollectionViews { get; set; } = [];


    public ClassResultDynamicHeaderView()
    {
        InitializeComponent();
        // Clearing the shared list means collection views must register through
        // AddCollectionViewToList after this header is constructed.
        CollectionViews.Clear();
        if (StaticReferences.CurrentlySelectedAppPolicy.ClassResultSubjectConsolidationPolicy == ClassResultSubjectConsolidationPolicies.ReportAllSubjects)
        {
            OverallColumnLabel.IsVisible = false;
        }
    }

    private int currentScrollPosition;

    public static void AddCollectionViewToList(CollectionView collectionView)
    {
        // The duplicate check stops one view from being scrolled twice in a single sync.
        if(!CollectionViews.Contains(collectionView))
        {
            CollectionViews.Add(collectionView);
        }
    }

    private void OnItemCollectionScrolled(object sender,ItemsViewScrolledEventArgs e)
    {
        // For example, if the header's centered item is index 5, index 5 is centered in every
        // registered view.
        currentScrollPosition = e.CenterItemIndex;
        SynchronizeCollectionViews();
    }

    public void SynchronizeCollectionViews()
    {
        foreach(var  collectionView  in CollectionViews)
        {
            collectionView.ScrollTo(currentScrollPosition, position: ScrollToPosition.Center, animate: true);
        }
    }
    public List<string> GetHtmlHeadersForDisplay()
    {
        List<string> headers = [NameLabel.Text];
        // ItemsSource must be non-null and hold only StudentSubjectResultViewModel items, or Cast
        // throws.
        headers.AddRange(((IEnumerable)HeaderCollectionView.ItemsSource).Cast<StudentSubjectResultViewModel>().Select(s => s.ShortSubjectName).ToList());
        // The overall column is left out when the ReportAllSubjects policy hid it in the
        // constructor.
        if (OverallColumnLabel.IsVisible)
        {
            headers.Add(OverallColumnLabel.Text);
        }
        headers.Add(PercentageLabel.Text);
        headers.Add(PositionLabel.Text);
        return headers;
    }

    public void AddDynamicColumns(List<object> dynamicEntries)
    {
        HeaderCollectionView.ItemsSource = dynamicEntries;
    }

    public void UpdateHeaderLabels(string? label1 = null, string? label2 = null)
    {
    }
}
