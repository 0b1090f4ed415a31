/*
 * A class-test page that, when first shown, fetches students for manual grading if the test is new
 * and set for manual assessment. The base constructor builds the view model through Reset. This
 * constructor then subscribes to NavigatedTo, and the handler reads that view model through the
 * typed properties below.
 */
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using TalvoTec.Custom.Pages.SubPages;
using TalvoTec.Custom.Pages.SubViews.ClassTests;
using TalvoTec.Custom.ViewModels.ClassTest;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;

namespace TalvoTec.Custom.ModelViews;

public class ClassTestManualAssessmentModelViewPage : ClassTestModelViewPage
{
    ClassTestView _ClassTestView
    {
        get
        {
            // The "as" cast yields null if RootView is not a ClassTestView. The base Reset always
            // assigns one.
            return this.MVVM.RootView as ClassTestView;
        }
    }

    public ClassTestDetailDTO ClassTestDetailViewModel
    {
        get
        {
            return this.ClassTestViewModel.ClassTestDetailViewModel;
        }
    }

    public ClassTestViewModel ClassTestViewModel
    {
        get
        {
            return this.MVVM as ClassTestViewModel;
        }
    }

    /// <summary>
    /// NavigatedTo can fire each time the page is shown again. This flag makes the grading fetch
    /// run only on the first one.
    /// </summary>
    bool _firstLoad = true;

    public ClassTestManualAssessmentModelViewPage(ClassTestDetailDTO ClassTestDetailViewModel, bool isReadOnly = false) : base(ClassTestDetailViewModel, isReadOnly)
    {
        this.NavigatedTo += ClassTestModelViewPage_NavigatedTo;
    }

    private async void ClassTestModelViewPage_NavigatedTo(object sender, NavigatedToEventArgs e)
    {
        if (_firstLoad)
        {
            // The flag is cleared before the await, so a second navigation during the fetch does
            // not start another fetch.
            _firstLoad = false;

            if (this.ClassTestDetailViewModel.IsNewModel && this.ClassTestDetailViewModel.IsManualAssessmentClassTest)
            {
                await StudentClassTestGradingPage.FetchAndDisplayStudentsForGrading(this.ClassTestDetailViewModel, new StudentClassTestManualAssessmentHeaderView(),
                            "StudentClassTestManualAssessmentDataTemplate",
                            null, this.ClassTestViewModel);
            }
        }
    }
}
