/*
 * Shows a staff member's grade details. The constructor stores the incoming view model as JSON,
 * and Reset deserialises a fresh copy from that JSON. Reset then builds a StaffGradesViewModel
 * with editable and read-only views that share the copy.
 */
using Newtonsoft.Json;

using TalvoTec.Custom.Pages.SubViews;
using TalvoTec.Custom.ViewModels;

using CustomModelViewPage = TalvoTec.Custom.ModelViews.ModelViewPage;
using CustomViewModel = TalvoTec.Custom.ViewModels.ModelViewViewModel;
using TalvoTec.Custom.ViewModels.StaffViewModels;
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Custom.ModelViews
{
    public class StaffGradesModelViewPage : CustomModelViewPage
    {
        public override CustomViewModel MVVM { get; set; }

        public StaffGradesModelViewPage(StaffGradesDetailsViewModel staffGradesDetailsViewModel)
        {
            OriginalViewModel = JsonConvert.SerializeObject
            (staffGradesDetailsViewModel, AppConfig.JsonSerializerSettings);

            Reset();
        }

        #region Initializers and page setup

        #region Start Actions
        protected override void Reset()
        {
            // Each reset starts from the stored JSON, so edits made through the views change only
            // this copy and not OriginalViewModel.
            StaffGradesDetailsViewModel _staffGradesDetailsViewModel = JsonConvert.DeserializeObject<StaffGradesDetailsViewModel>
                (OriginalViewModel, AppConfig.JsonSerializerSettings);

            Title = "Grades' Details";

            MVVM = new StaffGradesViewModel
            {
                ModelPK = _staffGradesDetailsViewModel.StaffId.ToString(),
                JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
                DisplayHelper = this,

                HostModelViewPage = this,

                StaffGradesDetailsViewModel = _staffGradesDetailsViewModel,
                RootView = new StaffMemberGradesView(_staffGradesDetailsViewModel),
                RootViewReadOnly = new StaffMemberGradesViewReadOnly(_staffGradesDetailsViewModel),
            };

            //register events and customizations and bind view model
            RegisterRootViewEvents(_staffGradesDetailsViewModel);
            // Delete is hidden and the form opens disabled, so the grades are read-only until edit
            // is chosen.
            HideDeleteButton = true;
            MVVM.RootView.IsEnabled = false;
        }
        #endregion
        #endregion
    }
}
