/*
 * Edits a class test detail record in a .NET MAUI view bound to the DTO it is given. It sets up
 * linked grade and subject pickers, freezes or unfreezes its main grid on request, and opens a
 * student grading page when the student list is tapped. The grading scheme, term and category
 * pickers are hidden while grading and shown again when the grading page confirms. It also shows
 * or hides the total marks panel based on the chosen grading scheme.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using TalvoTec.Custom.Converters;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.Pages.SubPages;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;

namespace TalvoTec.Custom.Pages.SubViews.ClassTests;

public partial class ClassTestView : ContentView, IFreezableView
{
    #region Constructors

    int studentId;
    ClassTestDetailDTO ViewModel;
    string RemoteDocumentEndPoint;
    string UploadsEndPoint;

    public event EventHandler UploadTapped;

    /// <summary>
    /// The DTO is stored before InitializePickers reads its grade and subject selection data, and
    /// it becomes the binding context last.
    /// </summary>
    public ClassTestView(ClassTestDetailDTO vm)
    {
        InitializeComponent();
        ViewModel = vm;
        InitializePickers();
        BindingContext = ViewModel;
    }

    private void InitializePickers()
    {
        CustomGradesPicker gradesPicker = new();
        CustomSubjectsPicker subjectsPicker = new();

        // The grades picker is given the subjects picker along with both selection DTOs; neither
        // picker is kept in a field or added to this view here.
        gradesPicker.Initialize(ViewModel.GradeSelectionDTO, ViewModel.SubjectSelectionDTO, subjectsPicker);
    }

    public void FreezeUI()
    {
        mainGrid.IsEnabled = false;
    }

    public void UnFreezeUI()
    {
        mainGrid.IsEnabled = true;
    }

    #endregion

    #region Picker Event Handlers

    /// <summary>
    /// The three pickers are hidden, not disabled, and stay hidden until the grading page raises
    /// ConfirmationClicked.
    /// </summary>
    private void FreezePickers()
    {
        GradingSchemePicker.IsVisible = false;
        SchoolTermNumberPicker.IsVisible = false;
        TestCategoryPicker.IsVisible = false;
    }

    private void UnFreezePickers()
    {
        GradingSchemePicker.IsVisible = true;
        SchoolTermNumberPicker.IsVisible = true;
        TestCategoryPicker.IsVisible = true;
    }

    #endregion Picker Event Handlers

    #region Event Handlers

    private async void StudentListTapped(object sender, TappedEventArgs e)
    {
        // With more than one modal page open, only this view's activity indicator runs; otherwise
        // the current modal page's whole UI is frozen while students are fetched.
        if (Shell.Current.Navigation.ModalStack.Count > 1)
        {
            mainActivityIndicator.IsRunning = true;
        }
        else
            ModelViewPage.CurrentModalViewPage.FreezeUI();

        var result = 
            await StudentClassTestGradingPage.FetchAndDisplayStudentsForGrading(ViewModel, new StudentClassTestGradingHeaderView(), "StudentClassTestEditingDataTemplate", null, null);
        
        var gradingPage = result.Item1;
        FreezePickers();
        // Confirmation on the grading page brings the three pickers back through
        // GradingPage_ConfirmationClicked.
        gradingPage.ConfirmationClicked += GradingPage_ConfirmationClicked;

        // This check uses a threshold of two, so the indicator is stopped only when more than two
        // modal pages are open; otherwise the current modal page is unfrozen.
        if (Shell.Current.Navigation.ModalStack.Count > 2)
        {
            mainActivityIndicator.IsRunning = false;
        }
        else
            ModelViewPage.CurrentModalViewPage.UnFreezeUI();
    }

    private void GradingPage_ConfirmationClicked(object? sender, EventArgs e)
    {
        UnFreezePickers();
    }

    void GradingSchemeChanged(object sender, EventArgs e)
    {
        // The match is on display-name text, so only the Alphabetic scheme hides total marks; a
        // null selection or any other scheme shows the panel.
        if(GradingSchemePicker.SelectedItem?.ToString() == AppEnums
            .GetDisplayNameFromEnumValue(ClassTestGradeScheme.Alphabetic))
        {
            TotalMarksPanel.IsVisible = false;

            return;
        }

        TotalMarksPanel.IsVisible = true;
    }

    #endregion Event Handlers
}
