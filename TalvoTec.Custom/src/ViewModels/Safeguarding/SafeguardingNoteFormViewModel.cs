/*
 * Backs a form for creating or editing a safeguarding note. The constructor either keeps an
 * existing note or starts a new one, and SaveCommand runs Save. Save lets event subscribers finish
 * an upload first, then hands the note to the caller's callback and pops the page.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Safeguarding;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.ViewModels.Safeguarding
{
    public class SafeguardingNoteFormViewModel : BaseInfoViewModel
    {
        public SafeguardingNoteDto Note { get; set; } = new SafeguardingNoteDto();
        public bool IsEditMode { get; set; }
        public Command SaveCommand { get; set; }
        public INavigation Navigation { get; set; }
        public Action<SafeguardingNoteDto> OnSavedCallback { get; set; }
        public event EventHandler UploadOnSaveTapped;
        public List<string> ExistingNoteGroupIds { get; set; } = new List<string>();
        public bool ShowGroupDropdown => ExistingNoteGroupIds.Count > 0;
        public bool IsBusyUploading { get; set; }
        public SafeguardingNoteFormViewModel(INavigation navigation, Action<SafeguardingNoteDto> onSaved, bool isEdit, string branchName, string schoolName, SafeguardingNoteDto existing = null, List<string> groupIds = null)
        {
            Navigation = navigation;
            OnSavedCallback = onSaved;
            IsEditMode = isEdit;
            ExistingNoteGroupIds = groupIds ?? new List<string>();

            // A supplied note is kept as it is; otherwise a blank note is started with today's
            // date and the given branch and school names.
            Note = existing ?? new SafeguardingNoteDto
            {
                Date = DateTime.Today,
                BranchName = branchName,
                SchoolName = schoolName
            };

            SaveCommand = new Command(Save);


            // ExistingNoteGroupIds raises no change notification itself, so ShowGroupDropdown is
            // announced here once the list is set.
            OnPropertyChanged(nameof(ShowGroupDropdown));
        }
        private bool _isSaving;
        private async void Save()
        {
            // Nothing resets _isSaving, so a form instance saves at most once and any later taps
            // are ignored.
            if (_isSaving)
                return;
            _isSaving = true;

            UploadOnSaveTapped?.Invoke(this, EventArgs.Empty);

            // The wait only happens if a subscriber sets IsBusyUploading to true before its
            // handler returns; the loop then polls every 10 ms until the flag is false.
            while (IsBusyUploading)
                await Task.Delay(10);

            OnSavedCallback?.Invoke(Note);
            await Navigation.PopAsync();
        }
    }
}
