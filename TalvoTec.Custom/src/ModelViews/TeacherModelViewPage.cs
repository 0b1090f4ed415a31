/*
 * Sets up the teacher page directly in the constructor from the given model and branch, without a
 * JSON copy. Both views get a "School - Branch" label.
 */
using Newtonsoft.Json;

using TalvoTec.Custom.Pages.SubViews;

using CustomModelViewPage = TalvoTec.Custom.ModelViews.ModelViewPage;

using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using CustomViewModel = TalvoTec.Custom.ViewModels.ModelViewViewModel;
using TalvoTec.Custom.ViewModels;
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject;


namespace TalvoTec.Custom.ModelViews
{
    public class TeacherModelViewPage : CustomModelViewPage
    {
        public override CustomViewModel MVVM { get; set; }

        public TeacherModelViewPage(Teacher model, Branch newBranch, string modelPK = null) : base()
        {
            Title = "Teacher Details";
            // A null model gives a blank Teacher.
            var _model = model != null ? model : new Teacher();
            // With no modelPK, the key falls back to the main account's UserTablePK. The views'
            // label joins the school and branch names, for example "North High - East Campus".
            MVVM = new TeacherViewModel
            {
                ModelPK = modelPK == null ? StaticReferences.DataBase.MainUserInfoAccount.UserTablePK : modelPK,
                JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
                DisplayHelper = this,

                HostModelViewPage = this,

                Model = _model,
                NewBranch = newBranch,
                RootView = new TeacherView(_model, $"{newBranch.School.Name} - {newBranch.Name}"),
                RootViewReadOnly = new TeacherViewReadOnly(_model, $"{newBranch.School.Name} - {newBranch.Name}")
            };

            //register events and customizations and bind view model
            RegisterRootViewEvents(_model);
            // Delete is hidden and the form starts disabled until edit is chosen.
            HideDeleteButton = true;
            MVVM.RootView.IsEnabled = false;
        }

        protected override void Reset()
        {
        }
    }
}
