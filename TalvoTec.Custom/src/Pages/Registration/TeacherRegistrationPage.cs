/*
 * Shows one teacher's branches and opens the staff grades page built by StaffRegistrationHelper
 * for the role "Teacher", for either a chosen branch or a new one. Only the page titles and the
 * source of the ids differ between the two paths.
 */
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.Custom;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using System.Threading.Tasks;

namespace TalvoTec.Custom.Pages.Registration
{
    public class TeacherRegistrationPage : ModelViewHostPage
    {
        TeacherRegistrationViewModel TeacherMVHVM => MVHVM as TeacherRegistrationViewModel;
        public TeacherRegistrationPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
        {
            Title = "Teacher Details";
            mainTitleLabel.Text = "Teacher Registration";
            mainAddModelLabel.Text = "Add Branch";
            mainCustomListView.ListTitle = "Your Schools";
            mainCustomListView.SelectionMode = SelectionMode.Single;
        }
        protected override async Task<ModelViewPage> GetSelectedModelViewPage(object model)
        {
            // The selected row is expected to be a Branch; its Id together with the teacher's Id
            // selects the grades page.
            var targetTeacher = await StaffRegistrationHelper.GetStaffGradesPage(TeacherMVHVM.Teacher.Id, (model as Branch).Id, "Teacher",null);
            targetTeacher.Title = "Teacher Details";
            return targetTeacher;
        }
        protected async override Task<ModelViewPage> GetNewModelViewPage()
        {
            // New entries use the view model's TeacherId and NewBranch rather than a selected row.
            var teacher = await StaffRegistrationHelper.GetStaffGradesPage(TeacherMVHVM.TeacherId, TeacherMVHVM.NewBranch.Id, "Teacher",null);
            teacher.Title = "Add Teacher Information";
            return teacher;
        }
    }
}
