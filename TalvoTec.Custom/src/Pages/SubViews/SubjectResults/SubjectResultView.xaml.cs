using TalvoTec.Custom.Interfaces;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult;

namespace TalvoTec.Custom.Pages.SubViews.SubjectResults;

/// <summary>
/// Editable view of a subject result on the classic path: its visibility and the weight of each
/// class-test group (one group per test category, made by InitializeViewModel). Saving is done by
/// SubjectResultViewModel, which finalizes the groups.
/// </summary>
public partial class SubjectResultView : ContentView, IFreezableView
{
    private SubjectResultDetailDTO ViewModel;

    public SubjectResultView(SubjectResultDetailDTO vm)
    {
        InitializeComponent();
        ViewModel = vm;
        BindingContext = ViewModel;
    }

    public void FreezeUI()
    {
        mainActivityIndicator.IsRunning = true;
        mainGrid.IsEnabled = false;
    }

    public void UnFreezeUI()
    {
        mainActivityIndicator.IsRunning = false;
        mainGrid.IsEnabled = true;
    }
}
