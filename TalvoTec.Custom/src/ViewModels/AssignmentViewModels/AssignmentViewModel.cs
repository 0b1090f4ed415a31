/*
 * Keeps one AssignmentDetailDTO as the shared source for the edit view, the read-only view and
 * every server call. UpdateLocalModel binds it to the views, while UpdateRemoteModel copies its
 * fields into a new AssignmentDetailPostDTO held in Model, puts the id and token in ModelPK and
 * JWT, and hands the DTO to UpdateServerWithModelInfo. Setting RootView links the view's upload
 * tap to that same save. AssignmentDetailViewModel must be set before any method runs, since each
 * one reads it without a null check.
 */
using System.Globalization;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages.SubViews.Assignments;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace TalvoTec.Custom.ViewModels.AssignmentViewModels
{
    /// <summary>
    /// Detail view model for one assignment: binds the edit and read-only views and sends the form
    /// to the server as an AssignmentDetailPostDTO with the user's token.
    /// </summary>
    public class AssignmentViewModel : ModelViewViewModel
    {
        public override string EndPointGet { get; set; } = "Assignments/GetExistingAssignmentDTO/";
        public override string EndPointPost { get; set; } = "Assignments/PostNewAssignment/";
        public override string EndPointPut { get; set; } = "Assignments/UpdateAssignment/";
        public override string EndPointDelete { get; set; } = "Assignments/DeleteAssignment/";
        public AssignmentDetailDTO AssignmentDetailViewModel { get; set; }
        /// <summary>
        /// This is an as cast, so it is null until UpdateRemoteModel fills Model and null whenever
        /// Model holds another type.
        /// </summary>
        public AssignmentDetailPostDTO AssignmentDetailPostDTO => Model as AssignmentDetailPostDTO;

        private View _rootView;

        public override View RootView
        {
            get
            {
                return _rootView;
            }
            set
            {
                _rootView = value;
                // The value must be an AssignmentView, or the cast below gives null and this line
                // throws; each set adds one more handler to that view's event.
                AssignmentView.UploadTapped += AssignmentViewModel_UploadTapped;
            }
        }
        private AssignmentView AssignmentView => RootView as AssignmentView;

        /// <summary>
        /// The view has already uploaded the attachments and filled the DTO; the form closes only
        /// on success, and the host page is unfrozen either way.
        /// </summary>
        private async void AssignmentViewModel_UploadTapped(object sender, EventArgs e)
        {
            var result = await UpdateRemoteModel();
            // Only true pops the page, so a failed save leaves the form open for another try.
            if (result == true)
            {
                await Shell.Current.Navigation.PopAsync();
            }
            UnFreezeHostPage();
        }

        public override View RootViewReadOnly { get; set; }

        public override object Model { get; set; }
        public override string ModelPK { get; set; }
        public override string? JWT { get; set; }

        public override async Task<bool> DeleteRemoteModel()
        {
            // DeleteModelFromServer takes only DisplayHelper, so the id and the current token are
            // put in ModelPK and JWT just before it runs.
            ModelPK = AssignmentDetailViewModel.AssignmentId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            await DeleteModelFromServer(DisplayHelper);
            // True comes back once the call completes; its outcome is not read here.
            return true;
        }

        public override async Task<object> UpdateLocalModel()
        {
            // Both views get the same DTO instance, which is also what the method returns; there
            // is no await, so it completes synchronously.
            RootView.BindingContext = AssignmentDetailViewModel;
            // A new assignment (AssignmentId 0) has no read-only view to bind.
            if (AssignmentDetailViewModel.AssignmentId != 0)
            {
                RootViewReadOnly.BindingContext = AssignmentDetailViewModel;
            }
            return AssignmentDetailViewModel;
        }

        public override async Task<bool> UpdateRemoteModel()
        {
            // Dates become strings in AppConfig.DateTimeStringFormat with the invariant culture,
            // so the text does not depend on the device's language; a null TestDateTime, subject
            // selection or grade selection sends null for its field.
            Model = new AssignmentDetailPostDTO()
            {
                CurrentSubjectId = AssignmentDetailViewModel.SubjectSelectionDTO?.CurrentSubjectId,
                CurrentGradeId = AssignmentDetailViewModel.GradeSelectionDTO?.CurrentGradeId,
                DateTimeString = AssignmentDetailViewModel.DateTime.ToString(AppConfig.DateTimeStringFormat, CultureInfo.InvariantCulture),
                TestDateTimeString = AssignmentDetailViewModel.TestDateTime?.ToString(AppConfig.DateTimeStringFormat, CultureInfo.InvariantCulture),
                AllAssignmentDetails = AssignmentDetailViewModel.GetAllAssignmentDetails(),
                AssignmentType = AssignmentDetailViewModel.AssignmentType,
                LearningSlideIds = AssignmentDetailViewModel.LearningSlideIds,
                UploadIds = AssignmentDetailViewModel.UploadIds,
                RemovedUploadURLs = AssignmentDetailViewModel.RemovedUploadURLs
            };
            // AssignmentId 0 marks a new assignment, which the base class posts instead of putting.
            ModelPK = AssignmentDetailViewModel.AssignmentId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            // AssignmentDetailPostDTO reads back the Model set above, so it is not null here.
            return await UpdateServerWithModelInfo(AssignmentDetailPostDTO);
        }
    }
}
