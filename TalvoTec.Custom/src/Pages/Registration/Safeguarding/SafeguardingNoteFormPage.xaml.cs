/*
 * Backs a safeguarding note form: it binds the view model, loads the note's existing uploads into
 * the attachments panel, and builds upload and remote-document endpoints from a school and branch
 * name. When the view model raises its upload-on-save event, the page blocks the screen, uploads
 * pending attachments to the current uploads endpoint, and writes the returned ids and removed
 * URLs back onto the note. Choosing a student rebuilds both endpoints from that student's school
 * and branch, so later uploads follow the student.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.ViewModels.Safeguarding;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using System.Text.Json;
namespace TalvoTec.Custom.Pages.Registration.Safeguarding;

public partial class SafeguardingNoteFormPage : ContentPage
{

    SafeguardingNoteFormViewModel ViewModel;
    /// <summary>
    /// Branch passed to the student and grade option pickers.
    /// </summary>
    int _branchId;
    string RemoteDocumentEndPoint;
    /// <summary>
    /// Read by the upload-on-save handler, so it must be set before that event fires.
    /// </summary>
    string UploadsEndPoint;
    public SafeguardingNoteFormPage(SafeguardingNoteFormViewModel vm, int branchId)
    {
        InitializeComponent();
        BindingContext = vm;
        ViewModel = vm;
        _branchId = branchId;
        
        mainAttachmentsPanel.mainAttachmentsHandler.InitializeAttachmentsView(ViewModel.Note.Uploads);
        ViewModel.UploadOnSaveTapped += ViewModel_UploadOnSaveTapped;
        // Sets the endpoints from the note's stored names, so saving without choosing a student
        // still has a target.
        InitializeRemoteDocumentsLocation(ViewModel.Note.BranchName, ViewModel.Note.SchoolName);
    }

    private async void ViewModel_UploadOnSaveTapped(object? sender, EventArgs e)
    {
        BlockerVerticalLayout.IsVisible = true;
        mainActivityIndicator.IsRunning = true;
        ViewModel.IsBusyUploading = true;
        // The returned ids replace whatever UploadIds the note held before.
        ViewModel.Note.UploadIds = await mainAttachmentsPanel.mainAttachmentsHandler.UploadAttachments(UploadsEndPoint);
        // Removed attachments are reported to the note by their source URL, not by id.
        ViewModel.Note.RemovedUploadURLs = mainAttachmentsPanel.mainAttachmentsHandler.RemovedItems.Select(r => r.SourceUrl).ToList();
        ViewModel.IsBusyUploading = false;
        BlockerVerticalLayout.IsVisible = false;
        mainActivityIndicator.IsRunning = false;
    }

    private void Picker_SelectedIndexChanged(object sender, EventArgs e)
    {
        var picker = sender as Picker;
        // The picker's selected string is stored directly as the note group id.
        var selected = picker.SelectedItem as string;
        (BindingContext as SafeguardingNoteFormViewModel)!.Note.NoteGroupId = selected;
    }

    private async void StudentNameImageButton_Clicked(object sender, EventArgs e)
    {
        StudentNameActivitryIndicator.IsRunning = true;
        // A null result means no student was chosen; the spinner is stopped before leaving.
        var studentInfo = await StaffRegistrationHelper.PresentBranchStudentOptions(_branchId,StaticReferences.CurrentRole);
        if (studentInfo == null)
        {
            StudentNameActivitryIndicator.IsRunning = false;
            return;
        }
        if (sender is ImageButton button)
        {
            var mainVM = button.BindingContext as SafeguardingNoteFormViewModel;
            if (mainVM is not null)
            {
                mainVM.Note.StudentName = studentInfo.Name;
                mainVM.Note.StudentId = studentInfo.ModelId;
                // Moves where this note's files are uploaded and browsed to match the chosen
                // student.
                InitializeRemoteDocumentsLocation(studentInfo.BranchName, studentInfo.BranchSchoolName);
            }
        }
         
        StudentNameActivitryIndicator.IsRunning = false;
    }

    void InitializeRemoteDocumentsLocation(string _branchName,string _branchSchoolName)
    {
        // School comes before branch, so school "A" and branch "B" give
        // "SafeguardingNote/GetRemoteDocsForSafeguardingNotes/A/B" and "SafeguardingNotes/A/B".
        RemoteDocumentEndPoint = $"SafeguardingNote" + "/"
                  + "GetRemoteDocsForSafeguardingNotes" + "/" + _branchSchoolName + "/" +_branchName;
        UploadsEndPoint = $"SafeguardingNotes" + "/"  + _branchSchoolName + "/" + _branchName;
        mainAttachmentsPanel.FilePicker.RemoteFilesEndPoint = RemoteDocumentEndPoint;

    }

    private async void StudentGradeImageButton_Clicked(object sender, EventArgs e)
    {
        StudentGradeNameActivitryIndicator.IsRunning = true;
        // Grade options are requested by branch only, with no role.
        var StudentGradeInfo = await StaffRegistrationHelper.PresentGradeOptions(_branchId);
        if (StudentGradeInfo == null)
        {
            StudentGradeNameActivitryIndicator.IsRunning = false;
            return;
        }
        if (sender is ImageButton button)
        {
            var mainVM = button.BindingContext as SafeguardingNoteFormViewModel;
            if (mainVM is not null)
            {
                // Only the grade's name is stored on the note.
                mainVM.Note.StudentGrade = StudentGradeInfo.Name;
            }
        }

        StudentGradeNameActivitryIndicator.IsRunning = false;
    }


    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }

}
