/*
 * Hosts the list of class tests for one subject, grade and school term, and builds the detail page
 * for a chosen or new test. The instance overrides read subject, grade, branch and term from the
 * ClassTestRegistrationViewModel. They then delegate to two public static builders that other code
 * can also call. Each builder fetches a ClassTestDetailDTO for the current role, narrows it with
 * SetSingleGradeAndSubject, and returns null when the response has no object.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.Custom.Enums;
using TalvoTec.Custom.ViewModels.ClassTest;

namespace TalvoTec.Custom.Pages.Registration
{
    public class ClassTestRegistrationAndInfoPage : ModelViewHostPage
    {
        public ClassTestRegistrationAndInfoPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
        {
            ClassTestRegistrationViewModel classTestRegistrationViewModel = mvhvm as ClassTestRegistrationViewModel;
            // Title example: subject Maths in a term whose policy display name is Term 1 reads
            // "Maths Assessments - Term 1"; the term text comes from the currently selected app
            // policy.
            Title = classTestRegistrationViewModel.SubjectName + " Assessments" + " - " + StaticReferences.CurrentlySelectedAppPolicy.GetDisplayNameForGivenSchoolTerm(classTestRegistrationViewModel.SchoolTerm);
            mainCustomListView.ListTitle = classTestRegistrationViewModel.GradeName;
            mainAddModelLabel.Text = "Create Test";
            mainCustomListView.SelectionMode = Microsoft.Maui.Controls.SelectionMode.Single;
            mainCustomListView.DataTemplate = "ClassTestDataTemplate";
        }      
        

        /// <summary>
        /// Loads an existing test by ModelId through
        /// ClassTests/GetClassTestDetail/{ModelId}/{CurrentRole}; isReadOnly is passed unchanged to
        /// ClassTestModelViewPage.
        /// </summary>
        public static async Task<ClassTestModelViewPage> GetClassTestDetailPage(int ModelId, int subjectId, int gradeId, bool isReadOnly = false)
        {
            var response = await StaticReferences.HttpCommsObject.GetEntity<ClassTestDetailDTO>("ClassTests/GetClassTestDetail/" + ModelId + "/" + StaticReferences.CurrentRole, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {
                response.Object.SetSingleGradeAndSubject(gradeId, subjectId);
                return new ClassTestModelViewPage(response.Object, isReadOnly);
            }
            return null;
        }
        public static async Task<ClassTestModelViewPage> GetNewClassTestDetailPage(int branchId, int subjectId, int gradeId,SchoolTermNumber schoolTerm, bool isManualAssessmentPage = false)
        {
            // Route is ClassTests/GetNewClassTestForm/{branch}/{subject}/{grade}/{role}, e.g.
            // branch 3, subject 12, grade 7 gives .../3/12/7/ followed by the role.
            var response = await StaticReferences.HttpCommsObject.GetEntity<ClassTestDetailDTO>("ClassTests/GetNewClassTestForm/" + branchId + "/" + subjectId + "/" + gradeId + "/" + StaticReferences.CurrentRole,StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {
                // The term is set on the client, since the form request does not carry it.
                response.Object.SchoolTerm = schoolTerm;
                response.Object.SetSingleGradeAndSubject(gradeId, subjectId);
                // Grade mapping is taken from the first grade's GradeMaps, so the form must come
                // back with at least one grade in GradeSelectionDTO or the [0] index throws.
                response.Object.GradeMapping = GradeMap.SetGradeMapping(response.Object.GradeSelectionDTO.Grades[0].GradeMaps);
                response.Object.DateTime = DateTime.Now;
                ClassTestModelViewPage testAssessmentPage = null;
                // Manual assessment pages force the ManualAssessment category and marks-recording
                // grading. Only a model flagged IsNewModel is hidden at first, so an existing
                // visibility setting is kept.
                if (isManualAssessmentPage)
                {
                    response.Object.ClassTestCategory = new()
                    {
                        ActualEnum = ClassTestGeneralCategories.ManualAssessment
                    };
                    response.Object.GradingScheme = ClassTestGradeScheme.MarksRecording;
                    if (response.Object.IsNewModel)
                    {
                        response.Object.IsHidden = true;//Hidden by default
                    }
                    testAssessmentPage = new ClassTestManualAssessmentModelViewPage(response.Object);
                }
                else
                {
                    testAssessmentPage = new ClassTestModelViewPage(response.Object);
                }
                return testAssessmentPage;
            }
            return null;
        }

        protected override async Task<ModelViewPage> GetSelectedModelViewPage(object model)
        {
            ClassTestItemDTO classTestItemDTO = model as ClassTestItemDTO;
            
            // Subject and grade come from the host view model, not from the selected item.
            int subjectId = (MVHVM as ClassTestRegistrationViewModel).SubjectId;
            int gradeId = (MVHVM as ClassTestRegistrationViewModel).GradeId;

            return await GetClassTestDetailPage(classTestItemDTO.ModelId, subjectId, gradeId);
        }

        protected override async Task<ModelViewPage> GetNewModelViewPage()
        {
            // SchoolTerm must hold a value here, because .Value throws InvalidOperationException
            // when it is null.
            return await GetNewClassTestDetailPage((MVHVM as ClassTestRegistrationViewModel).BranchId,(MVHVM as ClassTestRegistrationViewModel).SubjectId, (MVHVM as ClassTestRegistrationViewModel).GradeId,(MVHVM as ClassTestRegistrationViewModel).SchoolTerm.Value);
        }
    }
}
