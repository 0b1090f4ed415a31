using TalvoTec.Custom.ViewModels.SubjectResult.GlobalViewModels;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult;

namespace TalvoTec.Custom.Pages.SubViews.SubjectResults.GlobalViews;

/// <summary>
/// Read-only counterpart of SubjectResultSwimLaneView: the result's status and its groups, each
/// with the tests in it.
/// </summary>
public partial class SubjectResultSwimLaneViewReadOnly : ContentView
{
    private SubjectResultSwimLaneViewModel ViewModel;

    public SubjectResultSwimLaneViewReadOnly(SubjectResultSwimLaneViewModel viewModel)
    {
        InitializeComponent();
        ViewModel = viewModel;
        BindingContext = ViewModel;
    }

    private async void ShowResultClicked(object sender, EventArgs e)
    {
        await SubjectResultViewReadOnly.ShowSubjectResult(BindingContext as SubjectResultDetailDTO ?? ViewModel, null, true);
    }
}
