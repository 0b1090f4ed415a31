/*
 * Shows one student row in the manual class-test grading list. Tapping the student's name fetches
 * that student's assessment history from the server and passes its assessments to the shared
 * presentation helper. Once fetched, the history is kept in a field and reused on later taps.
 * HtmlColumns lists the column keys for HTML export, in the same order as the header view's
 * labels.
 */
using ModelsSharedProject.DataModels.DTOs.GeneralDTOs;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using ModelsSharedProject.DataModels.Interfaces;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentClassTestManualAssessmentItemSubView : ContentView, IHtmlDisplayEntity
{
    StudentClassTestInfoDTO? ViewModel = null;
    public List<string> HtmlColumns { get; set; }

    List<StudentClassTestInfoDTO> studentTestsForSelectedCategory = new List<StudentClassTestInfoDTO>();
    StudentAssessmentHistoryDTO? studentAssessmentHistoryDTO = null;

    public StudentClassTestManualAssessmentItemSubView()
    {
        InitializeComponent();
        HtmlColumns = new List<string>()
        {
            "Name",
            "MarksAttained",
        };
    }

    protected virtual async void NameTapped(object sender, TappedEventArgs e)
    {
        mainActivityIndicator.IsRunning = true;


        // The tapped label carries the row's DTO as its attached view model. Its subject, student
        // id and name drive the request and the display title.
        StudentClassTestInfoDTO? vm = ((sender as AccountTemplates.Views.Common.CustomLabel).AttachedViewModel) as StudentClassTestInfoDTO;

        if (studentAssessmentHistoryDTO == null)
        {
            // The request path is the subject id, the grading page's static school term, the
            // student id and the current role, sent with the signed-in account's JWT.
            GenericEntityDto<StudentAssessmentHistoryDTO> result = await StaticReferences.HttpCommsObject.GetEntity<StudentAssessmentHistoryDTO>(
                            "ClassTests/GetStudentAssessmentHistory/" + vm!.SubjectId + "/" + Custom.Pages.SubPages.StudentClassTestManualGradingPage.SchoolTerm + "/" + vm.StudentId + "/" + StaticReferences.CurrentRole
                            , StaticReferences.DataBase.MainUserInfoAccount!.JWTToken);
            if (result.Object != null)
            {
                studentAssessmentHistoryDTO = result.Object;
            }
        }

        // This is reached when the request returned no object. The cache stays null, so the next
        // tap tries again.
        if (studentAssessmentHistoryDTO == null)
        {
            mainActivityIndicator.IsRunning = false;
            return;
        }
        //presentation
        await Custom.Helpers.StudentHelper.PresentCategoriesAndDisplayPerformanceHistory(
            studentAssessmentHistoryDTO.Assessments,
            ModelsSharedProject.DataModels.Custom.Enums.StudentAssessmentHistoryChoices.Assessments,
            vm.Name);

        mainActivityIndicator.IsRunning = false;
    }
}
