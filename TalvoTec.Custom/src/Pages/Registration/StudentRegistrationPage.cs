/*
 * Lists the students registered in a grade, or a student-role user's own children, inside the
 * shared model-view host page. The constructor picks the titles by role. It turns off adding for
 * student roles and for teachers who are not class teacher of the grade; other roles keep it.
 * Selecting a row fetches the full student details from the server before the detail page opens.
 * Adding opens an empty detail page seeded with the host view model's branch and grade.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.Pages;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.Custom;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult;
using ModelsSharedProject.DataModels.ViewModels;
using System;
using System.Text.Json;
using System.Threading.Tasks;
namespace TalvoTec.Custom.Pages.Registration
{
    public class StudentRegistrationPage:ModelViewHostPage
    {
        /// <summary>
        /// Recast on every read. It is null when the host view model is another type, and the
        /// GradeName and GradeId reads below would then throw.
        /// </summary>
        StudentRegistrationViewModel StudentRegistrationViewModel => MVHVM as StudentRegistrationViewModel;
        public StudentRegistrationPage(ModelViewHostViewModel mvhvm):base(mvhvm)
        {
            mainCustomListView.ListTitle = "";
            mainCustomListView.SelectionMode = SelectionMode.Single;
            if (StaticReferences.IsCurrentRoleAStudentRole)
            {
                Title = "Children Information";
                mainTitleLabel.Text = "Registered Children";
                mainAddModelLabel.Text = "Add New Child";
                DisableModelCreationAbility();
            }
            else
            {
                Title = StudentRegistrationViewModel.GradeName;
                mainTitleLabel.Text = "Registered Students";
                mainAddModelLabel.Text = "Add New Student";
                // Only the exact role string "Teacher" is checked here, so other staff roles skip
                // the class-teacher test and keep creation enabled.
                if (StaticReferences.CurrentRole == "Teacher")
                {
                    if(!StaticReferences.CheckForClassTeacherRole(StudentRegistrationViewModel.GradeId))
                    {
                        DisableModelCreationAbility();
                    }
                }
            }
        }
        protected override async Task<ModelViewPage> GetSelectedModelViewPage(object model)
        {
            var targetStudentId = (model as Student).Id;
            // The list row only supplies the Id; the full record comes from the detail endpoint,
            // sent with the stored JWT. A null Object makes the method return null.
            var studentResult = (await StaticReferences.HttpCommsObject.GetEntity<Student>($"Students/GetStudentDetail/{targetStudentId}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken));
            if (studentResult.Object != null)
            {
                return new StudentModelViewPage(studentResult.Object) { Title = "Student Details" };
            }
            return null;
        }
        protected async override Task<ModelViewPage> GetNewModelViewPage()
        {
            var studentModelViewPage = new StudentModelViewPage() { Title = "Add a Student" };
            (studentModelViewPage.MVVM as StudentViewModel).StudentBranch= StudentRegistrationViewModel.CurrentBranch;
            (studentModelViewPage.MVVM as StudentViewModel).CurrentGradeId= StudentRegistrationViewModel.GradeId;
            return studentModelViewPage;
        }
    }
}
