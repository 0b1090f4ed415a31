/*
 * Drives the detail view for one class test. Assigning RootView subscribes to the view's
 * UploadTapped event. The handler stamps new tests with the current time and sends them through
 * UpdateRemoteModel. It pops the page on success and unfreezes the host page whatever the outcome.
 * UpdateRemoteModel copies ClassTestDetailViewModel into a ClassTestPostDTO, adds an
 * invariant-culture date string and submits it with the user's JWT. UpdateLocalModel binds the
 * detail to the editable view and, for a test with an id, to the read-only view.
 * ClassTestDetailViewModel must be set before any of these run.
 */
using TalvoTec.Custom.Pages.SubViews.ClassTests;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using TalvoTec.Custom.AccountTemplates;
using Newtonsoft.Json;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using Microsoft.Maui.Storage;
using System.Net.Http;
using System.Net.Http.Headers;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.ViewModels.ClassTest
{
    public class ClassTestViewModel : ModelViewViewModel
    {
        #region Fields

        private Microsoft.Maui.Controls.View _rootView;
        #endregion
        public ClassTestDetailDTO ClassTestDetailViewModel { get; set; }
        public ClassTestPostDTO ClassTestItemDetailPostDTO { get => Model as ClassTestPostDTO; }

        #region Properties
        public override Microsoft.Maui.Controls.View RootView { get => _rootView; 
            // Each assignment adds another handler. The view must be a ClassTestView, because the
            // cast yields null otherwise and subscribing on null throws.
            set {
                _rootView = value;
                ClassTestView.UploadTapped += ClassTestViewModel_UploadTapped;
            }
        }

        private ClassTestView ClassTestView
        {
            get => RootView as ClassTestView;
        }

        private async void ClassTestViewModel_UploadTapped(object sender, EventArgs e)
        {
            // Only new tests get their time reset to now. Existing tests keep their stored time.
            if (ClassTestDetailViewModel.IsNewModel)
                ClassTestDetailViewModel.DateTime = DateTime.Now;

            if (await UpdateRemoteModel())
                await Shell.Current.Navigation.PopAsync();

            this.UnFreezeHostPage();
        }

        public override Microsoft.Maui.Controls.View RootViewReadOnly { get; set; }
        public override object Model { get; set; }
        public override string ModelPK { get; set; }
        public override string JWT { get; set; }
        #endregion

        public override async Task<bool> DeleteRemoteModel()
        {
            // The key and token are set before the base delete call, which reads them. The method
            // returns true whatever DeleteModelFromServer reports.
            ModelPK = ClassTestDetailViewModel.ModelId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

            await DeleteModelFromServer(base.DisplayHelper);

            return true;
        }

        public override async Task<object> UpdateLocalModel()
        {
            RootView.BindingContext = ClassTestDetailViewModel;

            // Only a non-zero ModelId gets the read-only binding, and RootViewReadOnly must be set
            // in that case.
            if(ClassTestDetailViewModel.ModelId != 0)
                RootViewReadOnly.BindingContext = ClassTestDetailViewModel;

            return ClassTestDetailViewModel;
        }

        public override async Task<bool> UpdateRemoteModel()
        {
            // Serialising and then deserialising copies same-named properties into a new
            // ClassTestPostDTO. Fields the post DTO lacks are dropped.
            Model = JsonConvert.DeserializeObject<ClassTestPostDTO>(JsonConvert.SerializeObject(ClassTestDetailViewModel));

            (Model as ClassTestPostDTO).DateTimeString = ClassTestDetailViewModel.DateTime
                .ToString(ModelsSharedProject.AppConfig.DateTimeStringFormat, System.Globalization.CultureInfo.InvariantCulture);

            ModelPK = ClassTestDetailViewModel.ModelId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

         // ClassTestItemDetailPostDTO reads back the Model assigned above, with its date string
         // filled in.
         return await UpdateServerWithModelInfo<ClassTestPostDTO>(ClassTestItemDetailPostDTO);            
        }

        #region Model Communication
        public override string EndPointGet { get; set; } = "ClassTests/GetExistingClassTests/";

        public override string EndPointPost { get; set; } = "ClassTests/PostNewClassTest/";

        public override string EndPointPut { get; set; } = "ClassTests/UpdateClassTest/";

        public override string EndPointDelete { get; set; } = "ClassTests/DeleteClassTest/";
        #endregion
    }
}
