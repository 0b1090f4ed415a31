/*
 * Drives the single lost-and-found editor. Assigning RootView hooks the view's upload event; the
 * handler takes student, grade, family and branch ids from a StudentInfoDTO sender when one is
 * given, stamps new items with the current time, then UpdateRemoteModel builds a post DTO with the
 * reporter's role details, stores it in Model and sends it. LostAndFoundItemDetailPostDTO recasts
 * Model, so it holds a value only after that assignment. Delete and update both key on the
 * detail's ModelId.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Pages.SubViews.LostAndFounds;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound;
using Newtonsoft.Json;
using System.Globalization;


namespace TalvoTec.Custom.ViewModels.LostAndFound
{
    public class LostAndFoundViewModel : ModelViewViewModel
    {
        public override string EndPointGet { get; set; } = "LostAndFounds/GetExistingLostAndFounds/";
        public override string EndPointPost { get; set; } = "LostAndFounds/PostNewLostAndFound/";
        public override string EndPointPut { get; set; } = "LostAndFounds/UpdateLostAndFound/";
        public override string EndPointDelete { get; set; } = "LostAndFounds/DeleteLostAndFound/";
        public LostAndFoundDetailDTO LostAndFoundDetailViewModel { get; set; }
        public LostAndFoundPostDTO LostAndFoundItemDetailPostDTO => Model as LostAndFoundPostDTO;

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
                // The handler is attached on each set; the value must be a LostAndFoundView, or
                // the cast property is null.
                LostAndFoundView.UploadTapped += LostAndFoundViewModel_UploadTapped;
            }
        }
        private LostAndFoundView LostAndFoundView => RootView as LostAndFoundView;

        private async void LostAndFoundViewModel_UploadTapped(object sender, EventArgs e)
        {
            // Any other sender type leaves the detail's ids as they were, so the update goes out
            // with whatever ids were set earlier.
            if (sender is StudentInfoDTO StudentInfo)
            {
                LostAndFoundDetailViewModel.StudentId = StudentInfo.ModelId;
                LostAndFoundDetailViewModel.GradeId = StudentInfo.GradeId;
                LostAndFoundDetailViewModel.FamilyId = StudentInfo.FamilyId;
                LostAndFoundDetailViewModel.BranchId = StudentInfo.BranchId;
            }
            // Only new items get DateTime set to the local clock; edited items keep their stored
            // time.
            if (LostAndFoundDetailViewModel.IsNewModel)
            {
                LostAndFoundDetailViewModel.DateTime = DateTime.Now;
            }
            var result = await UpdateRemoteModel();
            if (result == true)
            {
                await Shell.Current.Navigation.PopAsync();
            }
            // Runs whether or not the update succeeded.
            UnFreezeHostPage();
        }

        public override View RootViewReadOnly {get;set;}

        public override object Model {get;set;}
        public override string ModelPK {get;set;}
        public override string? JWT {get;set;}
        public override async Task<bool> DeleteRemoteModel()
        {
            ModelPK = LostAndFoundDetailViewModel.ModelId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            await DeleteModelFromServer(DisplayHelper);
            return true;
        }

        public override async Task<object> UpdateLocalModel()
        {

            RootView.BindingContext = LostAndFoundDetailViewModel;
            // Read-only binding is skipped when the id is zero.
            if (LostAndFoundDetailViewModel.ModelId != 0)
            {
                RootViewReadOnly.BindingContext = LostAndFoundDetailViewModel;
            }
            return LostAndFoundDetailViewModel;
            
        }

        public override async Task<bool> UpdateRemoteModel()
        {
            // The active model id from StaticReferences is sent as RoleId, alongside CurrentRole
            // and the detail's ReporterRole.
            var roleId = StaticReferences.ActiveModelId;
            // DateTime is serialised with the invariant culture, so the string format does not
            // follow the device locale.
            Model = new LostAndFoundPostDTO()
            {
                DateTimeString = LostAndFoundDetailViewModel.DateTime.ToString(AppConfig.DateTimeStringFormat, CultureInfo.InvariantCulture),
                UploadIds = LostAndFoundDetailViewModel.UploadIds,
                Title = LostAndFoundDetailViewModel.Title,
                Details = LostAndFoundDetailViewModel.Details,
                StudentId = LostAndFoundDetailViewModel.StudentId,
                FamilyId = LostAndFoundDetailViewModel.FamilyId,
                ItemType = LostAndFoundDetailViewModel.ItemType,
                BranchId = LostAndFoundDetailViewModel.BranchId,
                RoleId = roleId,
                ReporterRole = LostAndFoundDetailViewModel.ReporterRole,
                CurrentRole = StaticReferences.CurrentRole,
                RemovedUploadURLs = LostAndFoundDetailViewModel.RemovedUploadURLs,
            };
            ModelPK = LostAndFoundDetailViewModel.ModelId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            // Sends the post DTO just stored in Model, not the detail DTO.
            return await UpdateServerWithModelInfo(LostAndFoundItemDetailPostDTO);
        }
    }
}
