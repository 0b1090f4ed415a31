using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels;
using TalvoTec.Custom.ViewModels.SubjectResult.GlobalViewModels;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Result;

namespace TalvoTec.Custom.Pages.SubViews.SubjectResults.GlobalViews;

public partial class SubjectResultSwimLaneView : IFreezableView
{
    private SubjectResultSwimLaneViewModel ViewModel;

    public SubjectResultSwimLaneView(SubjectResultSwimLaneViewModel viewModel) : this()
    {
        ViewModel = viewModel;
        BindingContext = ViewModel;
    }

    /// <summary>
    /// The available assessments use the card template of the XAML resources.
    /// </summary>
    private object LoadAvailableAssessmentTemplate()
    {
        return ((DataTemplate)Resources["SubjectResultSwimLaneTemplate"]).CreateContent();
    }

    private object LoadClassTestGroupTemplate()
    {
        return CreateGroupTemplate().CreateContent();
    }

    private object LoadSelectedClassTestTemplate()
    {
        return new SwimLaneItemTemplate { root = this }.LoadDataTemplate();
    }

    /// <summary>
    /// Ticking or unticking an assessment turns group creation on while any assessment is ticked.
    /// </summary>
    private void ItemCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        ViewModel?.EnableDisableGroupCreationButton();
    }

    /// <summary>
    /// A tapped card opens its assessment, read-only, from the details the result already holds.
    /// </summary>
    private async void ItemGridTapped(object sender, TappedEventArgs e)
    {
        if ((sender as CustomCalendarView)?.AttachedListAppViewModel is ClassTestItemDTO test)
        {
            var classTestDetail = ViewModel?.ClassTestDTOs?.FirstOrDefault(c => c.ModelId == test.ModelId);
            if (classTestDetail != null)
            {
                await Shell.Current.Navigation.PushModalAsync(new ClassTestModelViewPage(classTestDetail, true));
            }
        }
    }

    /// <summary>
    /// Shows the tests of the tapped group over the groups list, until Back hides them.
    /// </summary>
    private void InfoImageTapped(object sender, TappedEventArgs e)
    {
        if ((sender as CustomImage)?.AttachedViewModel is ClassTestResultGroupDTO group)
        {
            ResultGroupDetailsBorder.BindingContext = group;
            ResultGroupDetailsBorder.IsVisible = true;
        }
    }

    private void DeleteGroupTapped(object sender, TappedEventArgs e)
    {
        if ((sender as CustomLabel)?.AttachedViewModel is ClassTestResultGroupDTO group)
        {
            ViewModel.DeleteClassResultGroup(group);
        }
    }

    private void RemoveTestTapped(object sender, TappedEventArgs e)
    {
        if ((sender as CustomLabel)?.AttachedViewModel is ClassTestItemDTO test)
        {
            ViewModel.RemoveTestFromGroup(test);
        }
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
