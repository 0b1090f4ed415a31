/*
 * Code-behind for a page that edits one behaviour incident and its file attachments. The
 * constructor binds the view model, loads the incident's existing uploads into the attachments
 * panel, subscribes to the view model's save-upload event and derives document endpoints from the
 * incident's branch and school. Picking a student re-derives those endpoints from that student's
 * branch and school. When the save event fires, pending attachments are uploaded to the current
 * endpoint, and the resulting ids and removed URLs are written back onto the incident.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common; // For CustomAttachmentsPanel
using TalvoTec.Custom.ViewModels;
using TalvoTec.Custom.ViewModels.BehaviourTracking;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages.Registration; // For StaffRegistrationHelper
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.BehaviourTracking;
namespace TalvoTec.Custom.Pages.Registration.BehaviourTracking;

public partial class BehaviourIncidentFormPage : ContentPage
{
    /// <summary>
    /// Same instance as BindingContext, kept typed so handlers need no cast.
    /// </summary>
    private BehaviourIncidentFormViewModel ViewModel;
    /// <summary>
    /// Scopes the student and grade option lists shown by the picker buttons.
    /// </summary>
    private int _branchId;
    private string RemoteDocumentEndPoint;
    /// <summary>
    /// Read only when the save event fires, so it holds whichever branch and school were set last.
    /// </summary>
    private string UploadsEndPoint;

    // Constructor
    public BehaviourIncidentFormPage(BehaviourIncidentFormViewModel vm, int branchId)
    {
        InitializeComponent();
        this.BindingContext = vm;
        this.ViewModel = vm;
        this._branchId = branchId;


        // Seeds the handler with existing uploads, which is what lets RemovedItems report
        // deletions on save.
        mainAttachmentsPanel.mainAttachmentsHandler.InitializeAttachmentsView(vm.Incident.Uploads);

        ViewModel.UploadOnSaveTapped += ViewModel_UploadOnSaveTapped;

        // Default to a specific branch/school for file uploads 
        InitializeRemoteDocumentsLocation(ViewModel.Incident.BranchName, ViewModel.Incident.SchoolName);
    }

    /// <summary>
    /// The overlay and spinner block the form for the whole awaited upload and are cleared after
    /// both incident lists are written.
    /// </summary>
    private async void ViewModel_UploadOnSaveTapped(object? sender, EventArgs e)
    {
        BlockerVerticalLayout.IsVisible = true;
        mainActivityIndicator.IsRunning = true;

        ViewModel.IsBusyUploading = true;
        ViewModel.Incident.UploadIds = await mainAttachmentsPanel.mainAttachmentsHandler.UploadAttachments(UploadsEndPoint);
        // Only the source URLs of removed items are sent back, not the items themselves.
        ViewModel.Incident.RemovedUploadURLs = mainAttachmentsPanel.mainAttachmentsHandler.RemovedItems.Select(r => r.SourceUrl).ToList();
        ViewModel.IsBusyUploading = false;

        BlockerVerticalLayout.IsVisible = false;
        mainActivityIndicator.IsRunning = false;
    }



    private void Picker_SelectedIndexChanged(object sender, EventArgs e)
    {
        var picker = sender as Picker;
        var value = picker?.SelectedItem as string;
        (BindingContext as BehaviourIncidentFormViewModel).Incident.IncidentGroupId = value;


    }



    // Event Handlers for Pickers/Buttons
    private async void StudentNameImageButton_Clicked(object sender, EventArgs e)
    {
        StudentNameActivitryIndicator.IsRunning = true;
        // A null result means nothing was chosen, so the spinner stops and the incident is left
        // untouched.
        var student = await StaffRegistrationHelper.PresentBranchStudentOptions(_branchId, StaticReferences.CurrentRole);
        if (student == null)
        {
            StudentNameActivitryIndicator.IsRunning = false;
            return;
        }
        var button = sender as ImageButton;
        if (button != null)
        {
            var viewModel = button.BindingContext as BehaviourIncidentFormViewModel;
            if (viewModel != null)
            {
                viewModel.Incident.StudentName = student.Name;
                viewModel.Incident.StudentId = student.ModelId;

                // Default to a specific branch/school for file uploads 
                InitializeRemoteDocumentsLocation(student.BranchName, student.BranchSchoolName);
            }
        }
        StudentNameActivitryIndicator.IsRunning = false;
    }

    private void InitializeRemoteDocumentsLocation(string _branchName, string _branchSchoolName)
    {
        // The school segment comes before the branch segment. For example, branch "Main" and
        // school "North" give ".../North/Main" for both endpoints.
        RemoteDocumentEndPoint = $"BehaviourIncident/GetRemoteDocsForBehaviourIncidents/{_branchSchoolName}/{_branchName}";
        UploadsEndPoint = $"BehaviourIncidents/{_branchSchoolName}/{_branchName}";
        // Only the remote-documents endpoint goes to the file picker; the upload endpoint is held
        // for the save handler.
        mainAttachmentsPanel.FilePicker.RemoteFilesEndPoint = RemoteDocumentEndPoint;
    }

    private async void StudentGradeImageButton_Clicked(object sender, EventArgs e)
    {
        StudentGradeNameActivitryIndicator.IsRunning = true;
        // Null means no grade was picked, and only the grade name is stored on the incident.
        var grade = await StaffRegistrationHelper.PresentGradeOptions(_branchId);
        if (grade == null)
        {
            StudentGradeNameActivitryIndicator.IsRunning = false;
            return;
        }
        var button = sender as ImageButton;
        if (button != null)
        {
            var viewModel = button.BindingContext as BehaviourIncidentFormViewModel;
            if (viewModel != null)
            {
                viewModel.Incident.StudentGrade = grade.Name;
            }
        }
        StudentGradeNameActivitryIndicator.IsRunning = false;
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }
}
