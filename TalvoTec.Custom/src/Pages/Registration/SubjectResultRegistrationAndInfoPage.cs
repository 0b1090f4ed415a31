/*
 * Hosts the subject results of one grade and term, optionally for one month, and opens or creates
 * them by two routes: results built from class tests, and a manual-assessment class test whose
 * marks are typed in directly. Selecting a row fetches the detail from the server. Staff then get
 * an editable page or the manual grading page, and other roles get a read-only view limited to
 * their own student. Creating asks for a subject and a route, then either opens the manual grading
 * page or requests a new result form built from existing class tests. Grading pages opened from
 * here refresh the host list when they disappear.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages;
using TalvoTec.Custom.Pages.SubPages;
using TalvoTec.Custom.Pages.SubViews.SubjectResults;
using TalvoTec.Custom.ViewModels.ClassTest;
using TalvoTec.Custom.ViewModels.SubjectResult;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult;
using System;
using System.Linq;
using System.Threading.Tasks;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;
using TalvoTec.Custom.Pages.SubViews;
using ModelsSharedProject.DataModels.Custom;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Result;
using TalvoTec.Custom.ModelViews;
using ModelsSharedProject.DataModels.ViewModels;
namespace TalvoTec.Custom.Pages.Registration
{
    public class SubjectResultRegistrationAndInfoPage : ModelViewHostPage
    {
        /// <summary>
        /// Grade and term come from the constructor. Subject id and name are set only when a new
        /// result is started, and the manual-assessment path reads them later, so they hold the
        /// last subject chosen.
        /// </summary>
        int _gradeId;
        int _subjectId;
        string _subjectName;
        SchoolTermNumber? _term;
        /// <summary>
        /// Same object as the base MVHVM, cast once; it supplies ResultCategoryId, MonthChoice and
        /// BranchId.
        /// </summary>
        SubjectResultRegistrationViewModel SubjectResultRegistrationViewModel;
        public SubjectResultRegistrationAndInfoPage(int gradeId, string gradeName, SchoolTermNumber? term,ResultCategoryDto resultCategory, string monthName, ModelViewHostViewModel mvhvm) : base(mvhvm)
        {
            _gradeId = gradeId;
            _term = term;
            SubjectResultRegistrationViewModel = mvhvm as SubjectResultRegistrationViewModel;
            var monthAppendText = "";
            // Only the category named exactly "Monthly" appends the month. For example, category
            // "Monthly" and month "March" give a title ending " - March"; any other category
            // leaves the suffix empty.
            if (resultCategory.Name == "Monthly")
            {
                monthAppendText = $" - {monthName}";
            }
            Title = $"{resultCategory.Name} - Subject Results";
            mainTitleLabel.Text = $"{StaticReferences.CurrentlySelectedAppPolicy.GetDisplayNameForGivenSchoolTerm(term)}{monthAppendText}";
            mainTitleLabel.FontSize = StaticReferences.FontSizeFromDescription("Medium");
            mainTitleLabel.IsVisible = true;
            mainTitleLabel.Margin = new Thickness(2);
            mainCustomListView.ListTitle = "";
            mainAddModelLabel.Text = $"New Subject Result ( {gradeName} )";
            mainCustomListView.SelectionMode = SelectionMode.Single;
            mainCustomListView.DataTemplate = "SubjectResultDataTemplate";
            if (!StaticReferences.IsCurrentRoleAStaffRole)
            {
                DisableModelCreationAbility();
            }
        }
        private async void StudentManualAssessmentPage_Disappearing(object sender, EventArgs e)
        {
            // The handler detaches only when RefreshCollection reports success. Otherwise it stays
            // attached and retries the refresh the next time the page disappears.
            if (await MVHVM.RefreshCollection())
            {
                (sender as Page).Disappearing -= StudentManualAssessmentPage_Disappearing;
            }
        }
        protected override async Task<ModelViewPage> GetSelectedModelViewPage(object model)
        {
            var selectedVM = model as SubjectResultItemDTO;
            // Object is null when the server returns no detail; the method then opens nothing and
            // returns null.
            var subjectResultDetailDto = (await StaticReferences.HttpCommsObject.GetEntity<SubjectResultDetailDTO>($"SubjectResults/GetSubjectResultDetail/{selectedVM.ModelId}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken)).Object;
            if(subjectResultDetailDto != null)
            {
                if (subjectResultDetailDto.IsManualAssessmentSubject)
                {
                    if (StaticReferences.IsCurrentRoleAStaffRole)
                    {
                        // The manual path ends at the null return below, so the host receives no
                        // page from this branch.
                        await PresentManualAssessmentPage($"{selectedVM.Name} - Result", subjectResultDetailDto.ManualAssessmentClassTestDTO);

                    }
                    else
                    {
                        var studentRows = subjectResultDetailDto.ManualAssessmentClassTestDTO.StudentClassTestInfoDTOs;
                        // For non-staff roles the selected item must be a
                        // SubjectResultItemForParentViewModel. Any other type makes this cast
                        // null, and the StudentId read throws.
                        var currentStudentId = (model as SubjectResultItemForParentViewModel).StudentId;
                        // Narrows the grading rows to the current student, so the read-only page
                        // holds only that student's marks.
                        studentRows=studentRows.Where(s=>s.StudentId==currentStudentId).ToList();
                        var manualAssessmentPage = new StudentClassTestGradingReadOnlyPage($"{selectedVM.Name} - Result", "StudentClassTestManualAssessmentReadOnlyDataTemplate",
                                new Custom.AccountTemplates.Views.SubViews.StudentClassTestManualAssessmentReadOnlyItemSubView(), new Custom.AccountTemplates.Views.SubViews.StudentClassTestManualAssessmentHeaderView(), subjectResultDetailDto.GradeMapping);
                        manualAssessmentPage.Disappearing += StudentManualAssessmentPage_Disappearing;
                        manualAssessmentPage.InitializeUI(studentRows.OrderBy(s => s.Name).Cast<object>().ToList());
                        await Shell.Current.Navigation.PushModalAsync(manualAssessmentPage);
                        
                    }
                }
                else
                {
                    subjectResultDetailDto.SubjectName = selectedVM.Name;
                    StaticReferences.UseNewSubjectResultView = true;
                    if (!StaticReferences.UseNewSubjectResultView)
                    {
                        subjectResultDetailDto.InitializeViewModel();
                    }
                    if (StaticReferences.IsCurrentRoleAStaffRole)
                    {
                        // Staff receive the editable page, which the host displays; this is the
                        // only branch of the method that returns a page.
                        return new SubjectResultModelViewPage(subjectResultDetailDto);
                    }
                    else
                    {
                        var currentStudentId = (model as SubjectResultItemForParentViewModel).StudentId;
                        await SubjectResultViewReadOnly.ShowSubjectResult(subjectResultDetailDto, currentStudentId, false);
                    }
                }
            }
            return null;
        }
        protected async override Task<ModelViewPage> GetNewModelViewPage()
        {
            var monthId = SubjectResultRegistrationViewModel.MonthChoice == null ? -1 : SubjectResultRegistrationViewModel.MonthChoice.Item1;
            var targetSubjectDTO = await StaffRegistrationHelper.PresentSubjectOptionsUsingResultCategoryForTermResult(_gradeId, _term, SubjectResultRegistrationViewModel.ResultCategoryId, monthId);
            if (targetSubjectDTO == null) return null;
            // Kept in fields because PresentManualAssessmentPage and the form request below read
            // the subject from _subjectId.
            _subjectId = targetSubjectDTO.ModelId;
            _subjectName = targetSubjectDTO.Name;
            var creationOption1 = "1) Using Class Tests for this subject";
            var creationOption2 = "2) By directly entering marks/grades for students";
            var creationWarning = "In this mode the subject result will be visible but will not be used in overall result calculations e.g. overall student % will not be effected";
            var creationOptions=new string[]{ creationOption1, creationOption2 };
            // DisplayActionSheet returns the text of the tapped button, so the reply is compared
            // with the option strings themselves.
            var choice = await Shell.Current.DisplayActionSheet("How do you want to Create the Result?", "Cancel", null, creationOptions);
            if (choice == creationOption2)
            {
                // The warning must be accepted; answering no returns without creating anything.
                if (!await Shell.Current.DisplayAlert("NOTE", creationWarning, "yes", "no"))
                {
                    return null;
                }
                await PresentManualAssessmentPage($"{targetSubjectDTO.Name} - Result");
                return null;
            }
            // Requests a new result form for the grade, subject, term and current role. The
            // returned form carries the class tests available for the subject.
            var existingSubjectResult = (await StaticReferences.HttpCommsObject.GetEntity<SubjectResultDetailDTO>($"SubjectResults/GetNewSubjectResultForm/{_gradeId}/{_subjectId}/{_term.ToString()}/{StaticReferences.CurrentRole}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken)).Object;
            // An empty class-test list blocks creation with a notice; a null result or a null list
            // skips this check.
            if (existingSubjectResult?.ClassTestDTOs?.Count==0)
            {
                await DisplayAlert("Notice", "Subject Result cannot be created because no tests/exams are available.\nPlease create some using class test maker module and try again","Ok");
                return null;
            }
            // A manual-assessment class test in the form sends the user to the manual grading page
            // instead of a class-test based result.
            if (existingSubjectResult?.ManualAssessmentClassTestDTO != null)
            {
                await PresentManualAssessmentPage($"{targetSubjectDTO.Name} - Result");
                return null;
            }
            if (existingSubjectResult != null)
            {
                // The form is stamped with the current time, the subject name, the result category
                // and, when a month is chosen, its target month before the editable page opens.
                existingSubjectResult.DateTime = DateTime.Now;
                existingSubjectResult.SubjectName = _subjectName;
                existingSubjectResult.CurrentResultCategoryId= SubjectResultRegistrationViewModel.ResultCategoryId;
                CheckAndAddTargetMonth(existingSubjectResult);

                StaticReferences.UseNewSubjectResultView = true;
                if (!StaticReferences.UseNewSubjectResultView)
                {
                    existingSubjectResult.InitializeViewModel();
                }
                return new SubjectResultModelViewPage(existingSubjectResult);
            }
            return null;
        }
        void CheckAndAddTargetMonth(ResultModelDTO vm)
        {
            if (SubjectResultRegistrationViewModel.MonthChoice != null)
            {
                var now = DateTime.Now;
                // Item1 of the month choice is a month number in the current year. For example,
                // Item1 = 3 gives the 1st of March this year; a value outside 1 to 12 throws
                // ArgumentOutOfRangeException.
                vm.TargetMonth = new DateTime(now.Year, SubjectResultRegistrationViewModel.MonthChoice.Item1, 1);
            }
        }
        private async Task PresentManualAssessmentPage(string title, ClassTestDetailDTO classTestDetailDTO=null)
        {
            var branchId = (MVHVM as SubjectResultRegistrationViewModel).BranchId;
            ClassTestDetailDTO targetClassTestDetailDTO = null;
            ClassTestViewModel classTestViewModel = null;
            // Without an existing DTO, a new manual-assessment class test is built for the host's
            // branch and the current subject, grade and term. _term must be non-null here, because
            // Value throws InvalidOperationException otherwise.
            if (classTestDetailDTO == null)
            {
                var view = await ClassTestRegistrationAndInfoPage.GetNewClassTestDetailPage(branchId, _subjectId, _gradeId, _term.Value,true) as ClassTestManualAssessmentModelViewPage;
                // The page is cast with as, so any page other than
                // ClassTestManualAssessmentModelViewPage leaves view null, and these reads throw.
                targetClassTestDetailDTO = view.ClassTestDetailViewModel;
                classTestViewModel = view.ClassTestViewModel;
                CheckAndAddTargetMonth(targetClassTestDetailDTO);
            }
            else
            {
                // For an existing class test, a view model is assembled by hand around the fetched
                // DTO. It is keyed by the DTO's ModelId and uses this page as its display helper.
                classTestViewModel = new ClassTestViewModel()
                {
                    ModelPK = classTestDetailDTO.ModelId.ToString(),
                    JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
                    DisplayHelper = this,
                    ClassTestDetailViewModel = classTestDetailDTO
                };
                targetClassTestDetailDTO = classTestDetailDTO;
            }
            // Both branches stamp the current result category before the grading page is fetched.
            targetClassTestDetailDTO.CurrentResultCategoryId = SubjectResultRegistrationViewModel.ResultCategoryId;
            var newGradingPageTuple = await StudentClassTestGradingPage.FetchAndDisplayStudentsForGrading(targetClassTestDetailDTO, new Custom.AccountTemplates.Views.SubViews.StudentClassTestManualAssessmentHeaderView(), "StudentClassTestManualAssessmentDataTemplate", new Custom.AccountTemplates.Views.SubViews.StudentClassTestManualAssessmentItemSubView(), classTestViewModel, true, title);
            // Item1 of the returned tuple is the grading page; hooking its Disappearing refreshes
            // the host list when grading ends.
            newGradingPageTuple.Item1.Disappearing += NewGradingPage_Disappearing;
        }
        private async void NewGradingPage_Disappearing(object sender, EventArgs e)
        {
            if (await MVHVM.RefreshCollection())
            {
                (sender as Page).Disappearing -= NewGradingPage_Disappearing;
            }
        }
    }
}
