/*
 * Lets a user pick students or grades for fee vouchers, choosing the list template, header and
 * labels from the type argument T. StudentVoucherPrint and GradeVoucherPrint choose printing
 * variants, Student chooses the plain student view, and any other T falls through to grades. The
 * chosen kind is written to the DTO's ModelType. The story board subclass hides the confirm
 * button, takes its alert page and activity indicator from its host, and on Next copies the
 * selected items into the DTO.
 */
using TalvoTec.Custom.Pages.StoryBoards;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.SubViews.FeeVouchers;
using TalvoTec.Custom.Converters;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.Pages.SubPages;
using TalvoTec.Custom.ViewModels.FeeVoucher;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Custom.Pages.SubPages.FeeVouchers;

/// <summary>
/// Empty class, used here only as a type argument T to pick the student printing variant.
/// </summary>
public class StudentVoucherPrint
{
    public StudentVoucherPrint()
    {
    }
}

/// <summary>
/// Empty class, used here only as a type argument T to pick the grade printing variant.
/// </summary>
public class GradeVoucherPrint
{
    public GradeVoucherPrint()
    {
    }
}

public class FeeVoucherModelSelectionPage<T>:GenericModelSelectionPage, IStandAloneAndStoryBoardPage
{
    protected FeeVoucherGenerationDto _ViewModel;
    public Page DisplayHelper { get; set; }
    public ActivityIndicator ActivityIndicatorHelper { get; set; }
    public string ModelName { get; set; }


    public FeeVoucherModelSelectionPage(FeeVoucherGenerationDto vm, int modelId, int branchId, string role):base(modelId, branchId, role)
    {
        string DataTemplateString="";
        _ViewModel=vm;

        // The printing types are checked first; a T that is neither printing type nor Student
        // takes the non-printing grade branch.
        if (IsPrintingModel())
        {
            if (IsStudentPrintingModel())
            {
                ModelName="Student";
                DataTemplateString="FeeVoucherStudentSelectionViewPrintingDataTemplate";

                Header.IsVisible=true;
                Header.Content=new FeeVoucherStudentSelectionPrintingHeaderView();
            }
            else
            {
                ModelName="Grade";
                DataTemplateString="FeeVoucherGradeSelectionViewPrintingDataTemplate";

                Header.IsVisible=true;
                Header.Content=new FeeVoucherGradeSelectionPrintingHeaderView();
            }
        }
        else
        {
            if (IsModelAStudent())
            {
                ModelName="Student";
                DataTemplateString="FeeVoucherStudentSelectionViewDataTemplate";

                Header.IsVisible=true;
                Header.Content=new FeeVoucherStudentSelectionHeaderView();
            }
            else
            {
                ModelName="Grade";
                DataTemplateString="FeeVoucherGradeSelectionViewDataTemplate";

                Header.IsVisible=true;
                Header.Content=new FeeVoucherGradeSelectionHeaderView();
            }
        }

        // ModelType is written only when a DTO was passed in.
        if (_ViewModel!=null)
        {
            _ViewModel.ModelType=ModelName;
        }

        ModelsListView.EmptyView="No "+ModelName+"s Found...";
        // The template key chosen above must be present in the application resources, and its
        // value must be a DataTemplate for the cast to succeed.
        ModelsListView.ItemTemplate=(DataTemplate)Application.Current.Resources[DataTemplateString];

        Title="Select "+ModelName+"s";
        TitleLabel.Text="Choose "+ModelName+"s";
        // Several models may be chosen at once, matching SelectedModels being a list.
        SingleSelectionOnly=false;
        ConfirmButton.IsVisible=true;

        ShowSelectedModelsOnlyLabel.Text="Show only selected "+ModelName.ToLower()+"s";
        MultiModelsSelectionLabel.Text="Select/Unselect all "+ModelName.ToLower()+"s";
    }

    private bool IsPrintingModel()
    {
        return IsStudentPrintingModel()||IsGradePrintingModel();
    }

    private bool IsGradePrintingModel()
    {
        return typeof(T)==typeof(GradeVoucherPrint);
    }

    private bool IsStudentPrintingModel()
    {
        return typeof(T)==typeof(StudentVoucherPrint);
    }

    private bool IsModelAStudent()
    {
        return typeof(T)==typeof(Student);
    }



    protected async override Task<List<ListItemDTO>> GetActualModelsAsListItems()
    {
        // Both Student and StudentVoucherPrint load branch students; every other T loads the
        // staff's grades, and each result must cast to ListItemDTO.
        if (IsModelAStudent()||IsStudentPrintingModel())
        {
            return (await StaffRegistrationHelper.GetBranchStudents(_modelId, _branchId, _role)).Cast<ListItemDTO>().ToList();
        }

        return (await StaffRegistrationHelper.GetStaffGrades(_modelId, _branchId, _role)).Cast<ListItemDTO>().ToList();
    }
}

public class FeeVoucherModelSelectionStoryBoardPage<T>:FeeVoucherModelSelectionPage<T>, IStoryBoardPage
{
    private GenericStoryBoardPage _StoryBoardHostPage;

    public GenericStoryBoardPage StoryBoardHostPage
    {
        get=>_StoryBoardHostPage;
        set
        {
            _StoryBoardHostPage=value;
            // Next shows its alert through DisplayHelper, so the host page must be set before Next
            // runs.
            DisplayHelper=(Page)StoryBoardHostPage;
            ActivityIndicatorHelper=StoryBoardHostPage.mainActivityIndicator;
        }
    }
    public View RootView { get; set; }

    /// <summary>
    /// Passes model id 0, the DTO's branch and the current role to the base selection page.
    /// </summary>
    public FeeVoucherModelSelectionStoryBoardPage(FeeVoucherGenerationDto viewModel):base(viewModel, 0, viewModel.BranchId, StaticReferences.CurrentRole)
    {
        RootView=mainGrid;
        // Moving forward goes through Next instead of the confirm button.
        ConfirmButton.IsVisible=false;
        TitleLabel.Text="Choose "+ModelName+"s";
    }

    public async Task<bool> Next()
    {
        // For example, with three of ten models selected, SelectedModels gets those three and the
        // story board may advance; with none selected it shows an alert and stays.
        if (AllModels.Any(m => m.IsSelected))
        {
            _ViewModel.SelectedModels=AllModels.Where(m => m.IsSelected).ToList();
            return true;
        }

        await DisplayHelper.DisplayAlert(ModelName+" Selection Needed", "Please choose one or more "+ModelName.ToLower()+"s before proceeding.", "Ok");
        return false;
    }

    public async Task<bool> Back()
    {
        // Going back from this step is always allowed.
        return true;
    }

    public async Task PreLoadData(object Model)
    {
        // Loads the model list each time before this step is shown.
        await LoadModels(true);
    }
}
