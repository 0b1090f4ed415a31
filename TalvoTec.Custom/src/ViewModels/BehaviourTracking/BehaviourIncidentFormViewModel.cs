/*
 * Backs a form that creates or edits a behaviour incident. The constructor either adopts an
 * existing incident or builds a new one dated today with the given branch and school names. Saving
 * raises UploadOnSaveTapped so a listener can start an upload, and then waits while
 * IsBusyUploading is true. It then hands the incident to the supplied callback and pops the page.
 */
using Microsoft.Maui.Controls;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.BehaviourTracking;
using ModelsSharedProject.DataModels.ViewModels;
using System.Collections.Generic;

namespace TalvoTec.Custom.ViewModels.BehaviourTracking
{
    public class BehaviourIncidentFormViewModel : BaseInfoViewModel
    {
        public BehaviourIncidentDto Incident { get; set; } = new BehaviourIncidentDto();

        public List<string> ExistingGroupIds { get; set; } = new List<string>();

        public event System.EventHandler UploadOnSaveTapped;
        /// <summary>
        /// True only when at least one group id was passed in. The constructor replaces the list,
        /// so it raises this change once at its end.
        /// </summary>
        public bool ShowGroupDropdown => ExistingGroupIds.Count > 0;
        public bool IsEditMode { get; set; }

        public Command SaveCommand { get; set; }

        public INavigation Navigation { get; set; }

        

        public Action<BehaviourIncidentDto> OnSavedCallback { get; set; }

        public BehaviourIncidentFormViewModel(INavigation navigation, Action<BehaviourIncidentDto> onSaved, bool isEdit, string branchName, string schoolName, BehaviourIncidentDto existing = null, List<string> groupIds = null)
        {
            Navigation = navigation;
            OnSavedCallback = onSaved;
            IsEditMode = isEdit;

            ExistingGroupIds = groupIds ?? new List<string>();

            Incident = existing ?? new BehaviourIncidentDto
            {
                Date = DateTime.Today,
                BranchName = branchName,
                SchoolName = schoolName,
            };

            SaveCommand = new Command(Save);

            OnPropertyChanged(nameof(ShowGroupDropdown));
        }


        public bool IsBusyUploading { get; set; } = false;
        private bool _isSaving;
        private async void Save()
        {
            // _isSaving is never cleared in this class, so repeated taps on one instance run the
            // save only once.
            if (_isSaving)
                return;
            _isSaving = true;

            UploadOnSaveTapped?.Invoke(this, EventArgs.Empty);

            // Polls every 10 ms until the upload listener sets IsBusyUploading back to false. The
            // callback and navigation wait until then.
            while (IsBusyUploading)
                await Task.Delay(10);

            OnSavedCallback?.Invoke(Incident);

            await Navigation.PopAsync();
        }   
    }
}
