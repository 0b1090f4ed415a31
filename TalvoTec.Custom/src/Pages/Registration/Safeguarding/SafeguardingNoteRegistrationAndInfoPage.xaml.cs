/*
 * Shows a list of safeguarding notes from its view model and lets staff add, open, edit and delete
 * them. Student roles get a read-only view: the add button and actions label are hidden, and
 * opening a note shows its text in an alert instead of the form. Adding runs a grade picker, then
 * a student picker, then pushes the note form with a callback that gives the note an id and group
 * and calls the view model's AddNote. Opening fetches the note from the server by id first, and
 * its form callback calls EditNote. The activity indicator is turned on at the start of the add
 * and open flows and off on each of their return paths.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.ViewModels.Safeguarding;
using TalvoTec.Pages;
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Safeguarding;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Safeguarding;

namespace TalvoTec.Custom.Pages.Registration.Safeguarding;

public partial class SafeguardingNoteRegistrationAndInfoPage : ContentPage
{
    SafeguardingNoteRegistrationViewModel ViewModel;

    public SafeguardingNoteRegistrationAndInfoPage(SafeguardingNoteRegistrationViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        ViewModel = vm;

        // Only the notes already in vm.Notes when the page is built are marked not editable here.
        if (StaticReferences.IsCurrentRoleAStudentRole)
        {
            AddIncidentButton.IsVisible = false;
            ActionsLabel.IsVisible = false;
            foreach (var note in vm.Notes)
            {
                note.IsEditable = false;
            }
        }
    }

    async void OnAddNoteClicked(object sender, EventArgs e)
    {
        mainActivityIndicator.IsRunning = true;

        // Cancelling either picker returns null, which ends the flow with nothing pushed.
        var grade = await StaffRegistrationHelper.PresentGradeOptions(ViewModel.BranchId);
        if (grade is null)
        {
            mainActivityIndicator.IsRunning = false;
            return;
        }

        var student = await StaffRegistrationHelper.PresentStudentOptionsForTargetGrade(grade.ModelId);
        if (student is null)
        {
            mainActivityIndicator.IsRunning = false;
            return;
        }

        // The form gets a callback plus the distinct group ids of all notes, so it can offer
        // groups that already exist.
        var vm = new SafeguardingNoteFormViewModel(
            Navigation,
            async (dto) =>
            {
                // The new id is the highest existing note id plus one, so it stays unique after deletions.
                dto.ModelId = ViewModel.AllNotes.Select(n => n.ModelId).DefaultIfEmpty().Max() + 1;

                // D3 pads to at least three digits: id 7 gives "GRP007", while id 1234 gives
                // "GRP1234".
                if (string.IsNullOrEmpty(dto.NoteGroupId))
                    dto.NoteGroupId = "GRP" + dto.ModelId.ToString("D3");

                await ViewModel.AddNote(dto);
            },
            false,
            student.BranchName,
            student.BranchSchoolName,
            groupIds: [.. ViewModel.AllNotes.Select(i => i.NoteGroupId).Distinct()]
            );
        
        // The form's note is prefilled from the grade and student chosen above.
        vm.Note.StudentName = student.Name;
        vm.Note.StudentId = student.ModelId;
        vm.Note.StudentGrade = grade.Name;

        // The indicator stops once the push completes, not when the form closes.
        await Navigation.PushAsync(new SafeguardingNoteFormPage(
            vm: vm,
            branchId: ViewModel.BranchId));
        mainActivityIndicator.IsRunning = false;
    }

    async void OnEditNoteClicked(object sender, EventArgs e)
    {
        await FetchAndDisplayNote(sender);
    }

    /// <summary>
    /// Returns false when the fetch yields nothing or when a student only sees the alert, and true
    /// otherwise, including when the sender carries no note.
    /// </summary>
    async Task<bool> FetchAndDisplayNote(object sender)
    {
        await Animator.SpongeEffect(sender, AnimationSpeed.Fast, spongeMag: 0.8);
        mainActivityIndicator.IsRunning = true;
        if (sender is View button && button.BindingContext is SafeguardingNoteDto dto)
        {
            // For a note with ModelId 12 the endpoint is "SafeguardingNote/12".
            var response = await StaticReferences.HttpCommsObject.GetEntity<SafeguardingNoteDto>(
                endpoint: $"{nameof(SafeguardingNote)}/{dto.ModelId}", Token: StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            if (response.Object is null) { mainActivityIndicator.IsRunning = false; return false; }

            if (StaticReferences.IsCurrentRoleAStudentRole)
            {
                await Shell.Current.DisplayAlert("Incident Details", response.Object.Notes, "Ok");
                mainActivityIndicator.IsRunning = false; return false;
            }

            var loadedNote = response.Object;
            // Passing true and the loaded note opens the form in edit mode, and its callback
            // updates the note by its ModelId.
            var vm = new SafeguardingNoteFormViewModel(
            Navigation,
            async (dto) =>
            {
                await ViewModel.EditNote(dto.ModelId, dto);
            },
            true,
            loadedNote.BranchName,
            loadedNote.SchoolName,
            loadedNote,
            groupIds: [.. ViewModel.AllNotes.Select(i => i.NoteGroupId).Distinct()]);

            await Navigation.PushAsync(new SafeguardingNoteFormPage(
                    vm: vm,
                    branchId: ViewModel.BranchId));
        }
        mainActivityIndicator.IsRunning = false;
        return true;
    }

    async void OnDeleteNoteClicked(object sender, EventArgs e)
    {
        if (!await Shell.Current.DisplayAlert("Confirmation", "Proceed with deletion?", "yes", "no")) return;

        // Only an ImageButton bound to a note is handled, and this flow does not use the activity
        // indicator.
        if (sender is ImageButton button && button.BindingContext is SafeguardingNoteDto dto)
        {
            await ViewModel.DeleteNote(dto);
        }
    }

    void OnFilterTextChanged(object sender, TextChangedEventArgs e)
    {
        // A null text value becomes an empty string, so the filter always gets a string.
        ViewModel.FilterNotes(e.NewTextValue ?? string.Empty);
    }

    /// <summary>
    /// Tapping a row takes the same fetch-and-open path as the edit button.
    /// </summary>
    async void OnNoteRowTapped(object sender, TappedEventArgs e)
    {
        if (await FetchAndDisplayNote(sender))
            return;
    }
}
