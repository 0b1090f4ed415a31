/*
 * Wraps GradeCollectionView and exposes its empty view, height request and selection mode, each
 * setter forwarding the value to the inner collection.
 */
namespace TalvoTec.Custom.Pages.SubViews.Common;

public partial class GradeSelectionView : ContentView
{
    public object EmptyView
    {
        get => GradeCollectionView.EmptyView;
        set
        {
            GradeCollectionView.EmptyView = value;
            // Each setter calls OnParentChanged after its update, even though the parent has not
            // changed.
            OnParentChanged();
        }
    }

    public double CollectionHeightRequest
    {
        get => GradeCollectionView.HeightRequest;
        set
        {
            GradeCollectionView.HeightRequest = value;
            OnParentChanged();
        }
    }

    public SelectionMode SelectionMode
    {
        get => GradeCollectionView.SelectionMode;
        set
        {
            GradeCollectionView.SelectionMode = value;
            OnParentChanged();
        }
    }

    public GradeSelectionView()
	{
		InitializeComponent();
    }
}
