/*
 * Shows one student, or a blank one when none is given. A null model leaves OriginalViewModel
 * null. Reset then uses a new Student with an empty PersonalDetail, otherwise it deserialises a
 * fresh copy. After building the StudentViewModel, Reset binds the read-only view, disables
 * editing and hides buttons by role.
 */
using Newtonsoft.Json;

using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;

using TalvoTec.Custom.Pages.SubViews;

using CustomModelViewPage = TalvoTec.Custom.ModelViews.ModelViewPage;
using CustomViewModel = TalvoTec.Custom.ViewModels.ModelViewViewModel;

using TalvoTec.Custom.ViewModels;
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject;

namespace TalvoTec.Custom.ModelViews
{
    public class StudentModelViewPage : CustomModelViewPage
    {
        public override CustomViewModel MVVM { get; set; }

        /// <summary>
        /// Chains with null, so this opens a blank student page.
        /// </summary>
        public StudentModelViewPage() : this(null)
        {
            Title = "Student Details";
        }

        public StudentModelViewPage(Student model)
        {
            // Serialising is skipped for null so that Reset can detect the blank case from
            // OriginalViewModel being null.
            if (model != null)
                OriginalViewModel = JsonConvert.SerializeObject
                (model, AppConfig.JsonSerializerSettings);
            Reset();
        }

        #region Initializers and page setup

        #region Start Actions

        protected override void Reset()
        {
            Student _Model = OriginalViewModel == null ? null : JsonConvert.DeserializeObject<Student>
                (OriginalViewModel, AppConfig.JsonSerializerSettings);

            Title = "Student Details";

            // The blank student gets a non-null PersonalDetail for the views to use.
            var _model = _Model == null ? new Student { PersonalDetail = new PersonalDetail() } : _Model;

            MVVM = new StudentViewModel
            {
                ModelPK = _model.Id.ToString(),
                JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
                DisplayHelper = this,

                HostModelViewPage = this,

                StudentBranch = _model.Grade?.Branch,
                Model = _model,
                RootView = new StudentView(_model),
                RootViewReadOnly = new StudentViewReadOnly(_model),
            };

            // The read-only view's BindingContext is set to the model directly.
            MVVM.RootViewReadOnly.BindingContext = MVVM.Model;

            //register events and customizations and bind view model
            RegisterRootViewEvents(MVVM.Model);
            InitializeEvents();

            MVVM.RootView.IsEnabled = false;

            // The student role is checked first, and the teacher rule applies only when
            // CurrentRole is exactly "Teacher". A teacher loses delete for a student with Id 0, or
            // for one outside the grades where they are class teacher.
            if (StaticReferences.IsCurrentRoleAStudentRole)
            {
                HideEditDiscardButton = true;
                HideDeleteButton = true;
            }
            else if (StaticReferences.CurrentRole == "Teacher")
                if (_model.Id == 0 || !StaticReferences.CheckForClassTeacherRole((_model?.GradeId).Value))
                    HideDeleteButton = true;
        }
        #endregion

        private void InitializeEvents()
        {
        }
        #endregion
    }
}
