/*
 * Keeps every safeguarding note from the server in AllNotes and shows a filtered subset in the
 * observable Notes. A fetch replaces AllNotes and reapplies the saved FilterText, so a search
 * stays in place across reloads. Add, delete and edit each send one request; on success they show
 * an alert and fetch again. On a failed status code nothing changes and no message is shown.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Safeguarding;
using ModelsSharedProject.DataModels.ViewModels;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Net.Http.Headers;
using System.Text.Json;

namespace TalvoTec.Custom.ViewModels.Safeguarding
{
    public class SafeguardingNoteRegistrationViewModel : BaseInfoViewModel
    {
        /// <summary>
        /// Cleared and refilled rather than replaced, so views bound to this instance keep
        /// receiving collection change events.
        /// </summary>
        public ObservableCollection<SafeguardingNoteDto> Notes { get; set; } = new();

        public int BranchId { get; set; }

        public List<SafeguardingNoteDto> AllNotes = new();

        public async Task FetchSafeguardingNotes()
        {
            var response = await StaticReferences.HttpCommsObject.GetEntity<List<SafeguardingNoteDto>>(
                $"SafeguardingNote",
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            if (response.Object != null)
            {
                AllNotes.Clear();
                AllNotes.AddRange(response.Object);

                // Reapplies the stored, lower-cased filter; an empty one shows every note.
                FilterNotes(FilterText);

                OnPropertyChanged(nameof(Notes));
            }
        }

        public string FilterText { get; set; } = string.Empty;

        /// <summary>
        /// A null, empty or whitespace filter shows every note. FilterText is cleared in
        /// that case, so a later reload also shows every note.
        /// </summary>
        public void FilterNotes(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter) || filter.Length == 0)
            {
                FilterText = string.Empty;
                ResetNoteCollection(AllNotes);
                OnPropertyChanged(nameof(Notes));
                return;
            }

            // Example: "Open" becomes "open" and matches any note where one of the fields below
            // contains "open" in any case. Null fields count as empty text, and the date is
            // matched in its "dd MMM yyyy" form.
            FilterText = filter.ToLowerInvariant();

            var filtered = AllNotes.Where(x =>
                (x.StudentName ?? "").ToLower().Contains(FilterText) ||
                (x.StudentGrade ?? "").ToLower().Contains(FilterText) ||
                (x.ConcernType ?? "").ToLower().Contains(FilterText) ||
                (x.Status ?? "").ToLower().Contains(FilterText) ||
                (x.Urgency ?? "").ToLower().Contains(FilterText) ||
                (x.Date?.ToString("dd MMM yyyy") ?? "").ToLower().Contains(FilterText) ||
                (x.LoggedBy ?? "").ToLower().Contains(FilterText) ||
                (x.NoteGroupId ?? "").ToLower().Contains(FilterText)
            ).ToList();

            ResetNoteCollection(filtered);
            OnPropertyChanged(nameof(Notes));
        }

        /// <summary>
        /// Refills Notes in the order of the given list.
        /// </summary>
        private void ResetNoteCollection(List<SafeguardingNoteDto> list)
        {
            Notes.Clear();
            foreach (var note in list)
                Notes.Add(note);
        }

        public SafeguardingNoteRegistrationViewModel(int branchId)
        {
            BranchId = branchId;
        }
        public async Task AddNote(SafeguardingNoteDto note)
        {
            // The flag lets a bound view show progress while the post is in flight.
            note.IsBusy = true;
            var response = await StaticReferences.HttpCommsObject.PostEntity(note, $"SafeguardingNote", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            note.IsBusy = false;
            if (response.IsSuccessStatusCode)
            {
                await Shell.Current.DisplayAlert("Success", "Note added successfully.", "OK");
                await FetchSafeguardingNotes();
            }
        }

        /// <summary>
        /// The path is the note's ModelId, so the note must come from the server with its id set.
        /// </summary>
        public async Task DeleteNote(SafeguardingNoteDto note)
        {
            var response = await StaticReferences.HttpCommsObject.DeleteEntity(
                $"SafeguardingNote/{note.ModelId}",
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            if (response.IsSuccessStatusCode)
            {
                await Shell.Current.DisplayAlert("Success", "Note deleted.", "OK");
                await FetchSafeguardingNotes();
            }
        }

        public async Task EditNote(int id, SafeguardingNoteDto updated)
        {
            // No request is sent unless the id is among the last fetched notes. The id is copied
            // onto the updated note so the body matches the path.
            var original = AllNotes.FirstOrDefault(x => x.ModelId == id);
            if (original != null)
            {
                updated.ModelId = id;

                var response = await StaticReferences.HttpCommsObject.PutEntity(
                    (SafeguardingNoteDto)updated,
                    $"SafeguardingNote/{id}",
                    StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

                if (response.IsSuccessStatusCode)
                {
                    await Shell.Current.DisplayAlert("Success", "Note updated.", "OK");
                    await FetchSafeguardingNotes();
                }
            }
        }
    }
}
