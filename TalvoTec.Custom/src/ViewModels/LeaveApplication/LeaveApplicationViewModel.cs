/*
 * Drives the single leave application editor. Assigning RootView hooks the view's upload event;
 * the handler fills the student or parent id and the grade id from the sender, then
 * UpdateRemoteModel builds a fresh post DTO from the detail DTO, stores it in Model and sends it,
 * popping the page on success. LeaveApplicationItemDetailPostDTO only recasts Model, so it holds a
 * value only after UpdateRemoteModel has assigned it. Delete and update both key on the detail's
 * ModelId and attach the stored JWT.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Pages.SubViews.LeaveApplications;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LeaveApplication;
using Newtonsoft.Json;
using System.Globalization;


namespace TalvoTec.Custom.ViewModels.LeaveApplication
{
    public class LeaveApplicationViewModel : ModelViewViewModel
    {
        public override string EndPointGet { get; set; } = "LeaveApplications/GetExistingApplications/";
        public override string EndPointPost { get; set; } = "LeaveApplications/PostNewLeaveApplication/";
        public override string EndPointPut { get; set; } = "LeaveApplications/UpdateLeaveApplication/";
        public override string EndPointDelete { get; set; } = "LeaveApplications/DeleteLeaveApplication/";
        public LeaveApplicationDetailDTO LeaveApplicationDetailViewModel { get; set; }
        /// <summary>
        /// Reads Model as the post DTO, giving null before the first UpdateRemoteModel or when
        /// Model holds another type.
        /// </summary>
        public LeaveApplicationPostDTO LeaveApplicationItemDetailPostDTO => Model as LeaveApplicationPostDTO;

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
                // Subscribes on each set; RootView must be a LeaveApplicationView, or the cast
                // property yields null.
                LeaveApplicationView.UploadTapped += LeaveApplicationViewModel_UploadTapped;
            }
        }
        private LeaveApplicationView LeaveApplicationView => RootView as LeaveApplicationView;

        private async void LeaveApplicationViewModel_UploadTapped(object sender, EventArgs e)
        {
            // For student roles Item1 is the student id, otherwise it is the parent id; Item2 is
            // the grade id and must have a value, since .Value on an empty nullable throws
            // InvalidOperationException.
            if (StaticReferences.IsCurrentRoleAStudentRole)
            {
                LeaveApplicationDetailViewModel.StudentId = (sender as Tuple<int,int?>).Item1;
                LeaveApplicationDetailViewModel.GradeId = (sender as Tuple<int, int?>).Item2.Value;
            }
            else
            {
                LeaveApplicationDetailViewModel.ParentId = (sender as Tuple<int, int?>).Item1;
                LeaveApplicationDetailViewModel.GradeId = (sender as Tuple<int, int?>).Item2.Value;
            }
            var result = await UpdateRemoteModel();
            if (result == true)
            {
                await Shell.Current.Navigation.PopAsync();
            }
            // Runs whether or not the update succeeded, so the host page is released after a
            // failed send too.
            UnFreezeHostPage();
        }

        public override View RootViewReadOnly {get;set;}

        public override object Model {get;set;}
        public override string ModelPK {get;set;}
        public override string? JWT {get;set;}
        public override async Task<bool> DeleteRemoteModel()
        {
            ModelPK = LeaveApplicationDetailViewModel.ModelId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            await DeleteModelFromServer(DisplayHelper);
            // Returns true once the delete call has been awaited; its outcome is not inspected
            // here.
            return true;
        }

        public override async Task<object> UpdateLocalModel()
        {

            RootView.BindingContext = LeaveApplicationDetailViewModel;
            // Only applications with a nonzero id get the read-only view bound; with id zero
            // RootViewReadOnly is not touched.
            if (LeaveApplicationDetailViewModel.ModelId != 0)
            {
                RootViewReadOnly.BindingContext = LeaveApplicationDetailViewModel;
            }
            return LeaveApplicationDetailViewModel;
            
        }

        public override async Task<bool> UpdateRemoteModel()
        {
            // The detail DTO is flattened into a new post DTO, with the date written as a string
            // under the invariant culture so the text does not vary with the device locale.
            Model = new LeaveApplicationPostDTO()
            {
                DateTimeString = LeaveApplicationDetailViewModel.DateTime.ToString(AppConfig.DateTimeStringFormat, CultureInfo.InvariantCulture),
                LeaveDatesString = LeaveApplicationDetailViewModel.LeaveDatesString,
                UploadIds = LeaveApplicationDetailViewModel.UploadIds,
                Reason = LeaveApplicationDetailViewModel.Reason,
                Details = LeaveApplicationDetailViewModel.Details,
                Status = LeaveApplicationDetailViewModel.Status,
                ParentId = LeaveApplicationDetailViewModel.ParentId,
                StudentId = LeaveApplicationDetailViewModel.StudentId,
                GradeId = LeaveApplicationDetailViewModel.GradeId,
                GradeName = LeaveApplicationDetailViewModel.GradeName,
                RemovedUploadURLs = LeaveApplicationDetailViewModel.RemovedUploadURLs
            };
            ModelPK = LeaveApplicationDetailViewModel.ModelId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            // The getter returns the object just assigned to Model, so the post DTO, not the
            // detail DTO, is what gets sent.
            return await UpdateServerWithModelInfo(LeaveApplicationItemDetailPostDTO);
        }
    }
}
