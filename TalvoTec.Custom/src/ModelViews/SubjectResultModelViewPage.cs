/*
 * Shows a subject result in one of two view families, picked by
 * StaticReferences.UseNewSubjectResultView. Either way, Reset deserialises a fresh copy from the
 * JSON stored by the constructor, builds the matching editable and read-only views, and wraps them
 * in a SubjectResultViewModel. In swim-lane mode the JSON is read as
 * SubjectResultSwimLaneViewModel and held through the base DTO variable, so the code after the
 * branch treats both cases alike. A new model opens editable, with edit/discard and delete hidden.
 */
using Newtonsoft.Json;

using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages.SubViews.SubjectResults;
using TalvoTec.Custom.Pages.SubViews.SubjectResults.GlobalViews;
using TalvoTec.Custom.ViewModels.SubjectResult.GlobalViewModels;

using CustomModelViewPage = TalvoTec.Custom.ModelViews.ModelViewPage;
using CustomViewModel = TalvoTec.Custom.ViewModels.ModelViewViewModel;

using TalvoTec.Custom.ViewModels.SubjectResult;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult;
using ModelsSharedProject;

namespace TalvoTec.Custom.ModelViews
{
    public class SubjectResultModelViewPage : CustomModelViewPage
    {
        /// <summary>
        /// Captured once when the page is built, so a later role change does not update it.
        /// </summary>
        private bool IsStaffOnly;

        public override CustomViewModel MVVM { get; set; }

        public SubjectResultModelViewPage(SubjectResultDetailDTO SubjectResultDetailViewModel)
        {
            OriginalViewModel = JsonConvert.SerializeObject
                (SubjectResultDetailViewModel, AppConfig.JsonSerializerSettings);

            IsStaffOnly = StaticReferences.IsCurrentRoleAStaffRole;

            Reset();
        }

        #region Initializers and page setup

        #region Start Actions
        /// <summary>
        /// Reset the page by calling initializing methods
        /// each with their own unique group of tasks 
        /// </summary>
        protected override void Reset()
        {
            SubjectResultDetailDTO _SubjectResultDetailViewModel = null;
            View view = null;
            View roView = null;
            // Read on each Reset, so a reset after the flag changes switches the view family.
            if (StaticReferences.UseNewSubjectResultView)
            {
                // The stored DTO JSON is read into the derived swim-lane type. InitializeViewModel
                // is called before either view is built from it.
                _SubjectResultDetailViewModel = JsonConvert.DeserializeObject<SubjectResultSwimLaneViewModel>
                (OriginalViewModel, AppConfig.JsonSerializerSettings)!;
                (_SubjectResultDetailViewModel as SubjectResultSwimLaneViewModel).InitializeViewModel();
                view = new SubjectResultSwimLaneView(_SubjectResultDetailViewModel as SubjectResultSwimLaneViewModel);
                roView = new SubjectResultSwimLaneViewReadOnly(_SubjectResultDetailViewModel
                    as SubjectResultSwimLaneViewModel);
            }
            else
            {
                _SubjectResultDetailViewModel = JsonConvert.DeserializeObject<SubjectResultDetailDTO>
                (OriginalViewModel, AppConfig.JsonSerializerSettings);
                view = new SubjectResultView(_SubjectResultDetailViewModel);
                roView = new SubjectResultViewReadOnly(_SubjectResultDetailViewModel);
            }
            //create subject result view model
            Title = "SubjectResult Details";

            // ModelId is available in both branches because the swim-lane type is assigned to a
            // SubjectResultDetailDTO variable.
            MVVM = new SubjectResultViewModel
            {
                ModelPK = _SubjectResultDetailViewModel.ModelId.ToString(),
                JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
                DisplayHelper = this,

                HostModelViewPage = this,
                SubjectResultDetailViewModel = _SubjectResultDetailViewModel,
                RootView = view,
                RootViewReadOnly = roView
            };

            //register events and customizations and bind view model
            RegisterRootViewEvents(_SubjectResultDetailViewModel);

            //disable data entry
            MVVM.RootView.IsEnabled = false;
            // A new result opens ready for entry with edit/discard and delete hidden.
            if (_SubjectResultDetailViewModel.IsNewModel)
            {
                MVVM.RootView.IsEnabled = true;
                HideEditDiscardButton = true;
                HideDeleteButton = true;
            }
        }
        #endregion
        #endregion
    }
}
