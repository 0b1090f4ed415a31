using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Pages.SubViews.ClassTests;

/// <summary>
/// The main purpose of this class is to be a customized view for 
/// each @main [Options] View to display in the main view when a 
/// class test is selected
/// </summary>
public partial class ClassTestViewReadOnly : ContentView
{
	private ClassTestDetailDTO ViewModel = null!;
	public ClassTestViewReadOnly(ClassTestDetailDTO vm)
	{
		// Initialize STUFF
		InitializeComponent();
        ViewModel = vm;
        // setting our bindingContext to the appropriate ViewModel (in this case the class test details)
        this.BindingContext = ViewModel;

		// Total marks only mean something for percentage graded tests, so the panel is hidden for
		// every other scheme.
		TotalMarksPanel.IsVisible = vm.GradingScheme == ClassTestGradeScheme.PercentageGraded;
    }

    /// <summary>
    /// When our Student Grading is Tapped on this View, we navigate to a new form 
    /// and we display all students and their grades
    /// </summary>
    private async void StudentListTapped(object sender, TappedEventArgs e)
    {
        // freeze the UI whilst loading all necessary data
        if(Shell.Current.Navigation.ModalStack.Count > 1)
        {
            
            mainActivityIndicator.IsRunning = true;
        }
        else
        {
            Custom.ModelViews.ModelViewPage.CurrentModalViewPage.FreezeUI();
		}
		// we get all entities and present, granted we already have a 
		// viewmodel with all necessary info to get a list, otherwise 
		// we get all enrolled students for this particular grade
		List<ModelsSharedProject.DataModels.DTOs.AppDTOs.Student.StudentClassTestInfoDTO>? studentMarks;
		if (ViewModel.StudentClassTestInfoDTOs == null)
		{
            // Only reached when the view model carries no marks; the fetched list is not stored
            // back, so each tap with no cached list goes to the server again.
            studentMarks = (await StaticReferences.HttpCommsObject.GetEntity<List<ModelsSharedProject.DataModels.DTOs.AppDTOs.Student.StudentClassTestInfoDTO>>($"ClassTests/GetStudentListForNewClassTest/{ViewModel.GradeSelectionDTO.CurrentGradeId}/{StaticReferences.CurrentRole}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken)).Object!;
        }
		else
		{
			// Reuses marks already held on the view model, so no request is made.
			studentMarks = ViewModel.StudentClassTestInfoDTOs;
        }
		if(studentMarks != null)
		{
            // setup a grid to display each students grade
            var StudentListGrid = new Pages.SubPages.StudentClassTestGradingReadOnlyPage("Marks List",
                "StudentClassTestGradingDataTemplate",
                new AccountTemplates.Views.SubViews.StudentClassTestGradingItemSubView(),
                new AccountTemplates.Views.SubViews.StudentClassTestGradingHeaderView(),
                ViewModel.GradeMapping, null!, null!);
            // Marks are shown ordered by student name; the page takes them as plain objects.
            StudentListGrid.InitializeUI(studentMarks
                .OrderBy(s => s.Name)
                .Cast<object>().ToList());


            // continue
            await Shell.Current.Navigation.PushModalAsync(StudentListGrid);
        }
        // unfreeze the UI as we have loaded al of our info
        if (Shell.Current.Navigation.ModalStack.Count > 2)
        {

            mainActivityIndicator.IsRunning = false;
        }
        else
        {
            Custom.ModelViews.ModelViewPage.CurrentModalViewPage.UnFreezeUI();
        }
    }

    /// <summary>
    /// open our grade mapper 
    /// </summary>
    private async void GradeMapperTapped(object sender, TappedEventArgs e)
    {
        // present our grade Map viewpage
        var grideMapperPage = await SubPages.GradeMappingPage.FetchDataAndPresentGradeMapper(
            "ClassTests/GetGradeMapping/",
            "ClassTests/SetGradeMapping",
            ViewModel.GradeSelectionDTO.CurrentGradeId,
            ViewModel.ModelId);
            // No page opens when the mapping could not be fetched.
            if (grideMapperPage == null) return;
            // A new handler is attached on every tap, each to the page returned for that tap.
            grideMapperPage.GradeMapUpdated += GradeDTO_GradeMapUpdated;

	}

    /// <summary>
    /// Stores the updated grade mapping on our viewmodel
    /// </summary>
    private void GradeDTO_GradeMapUpdated(object? sender, EventArgs e)
    {
        // The updated mapping arrives as the sender, not in the event args; if the sender is not a
        // string, the mapping becomes null.
        var str = sender as string;
        // lets update our viewmodel
        ViewModel.GradeMapping  = str;

    }
}
