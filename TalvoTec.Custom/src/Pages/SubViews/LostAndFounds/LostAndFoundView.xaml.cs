/*
 * Edits a lost-and-found record's details and attachments. The constructor binds the DTO, loads
 * its existing uploads into the attachments handler, and then shows one picker. The student picker
 * appears when both the current role and the reporter's role are student roles and the item is
 * Missing; otherwise the branch picker appears. Picking a student or a branch builds the
 * remote-documents and upload paths and gives the remote one to the file picker. Upload freezes
 * the UI, uploads to that path, records removed URLs and raises UploadTapped.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ModelViews;
using ModelsSharedProject.DataModels;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound;
using System.Linq;

namespace TalvoTec.Custom.Pages.SubViews.LostAndFounds;

public partial class LostAndFoundView : ContentView, IFreezableView
{
    public event EventHandler UploadTapped;
    public LostAndFoundView(LostAndFoundDetailDTO vm)
    {
        InitializeComponent();
        ViewModel = vm;
        IsReportedByParent = AuthorizedAppRoles.IsStudentRole(ViewModel.ReporterRole);
        IsParent = StaticReferences.IsCurrentRoleAStudentRole;

        base.BindingContext = ViewModel;
        mainAttachmentsPanel.mainAttachmentsHandler.InitializeAttachmentsView(ViewModel.Uploads);
        InitializeUI();
    }

    int studentId;

    LostAndFoundDetailDTO ViewModel;

    bool IsParent { get; set; }
    bool IsReportedByParent { get; set; }

    string RemoteDocumentEndPoint;
    string UploadsEndPoint;

    void InitializeUI()
    {
        if(IsParent && IsReportedByParent)
        {
            if(ViewModel.ItemType == LostAndFoundItemType.Missing)
            {
                // Preselects the first student, because the endpoints are only built in the
                // selection handlers and UploadsEndPoint stays null without a selection.
                StudentPicker.SelectedIndex = 0;
                BranchPicker.IsVisible = false;
                return;
            }
        }
        BranchPicker.SelectedIndex = 0;
        // With one entry or none there is nothing to choose, so the picker is hidden while keeping
        // index 0 selected.
        if (BranchPicker.Items.Count <= 1)
        {
            BranchPicker.IsVisible  =false;
        }
        StudentPicker.IsVisible = false;
    }

    private void StudentPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        studentItem = StudentPicker.SelectedItem as StudentInfoDTO;
        if (studentItem == null)
        {
            return;
        }
        var schoolName = studentItem.BranchSchoolName;
        var branchName = studentItem.BranchName;
        var parentId = studentItem.ParentId.ToString();
        // For school "A", branch "B" and parent id 7, the upload path becomes
        // "LostAndFounds/A/B/7".
        RemoteDocumentEndPoint = $"LostAndFounds/GetRemoteDocsForLostAndFounds/{schoolName}/{branchName}/{parentId}";
        UploadsEndPoint = $"LostAndFounds/{schoolName}/{branchName}/{parentId}";

        this.mainAttachmentsPanel.FilePicker.RemoteFilesEndPoint = RemoteDocumentEndPoint;
    }

    StudentInfoDTO studentItem;
    StaffInfoForBranchDTO branchItem;

    private void BranchPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        branchItem = BranchPicker.SelectedItem as StaffInfoForBranchDTO;
        if (branchItem == null)
        {
            return;
        }
        // Both path segments are derived from the single BranchName value.
        var schoolName = SchoolHelper.ConditionSchoolName(branchItem.BranchName);
        var branchName = SchoolHelper.ConditionBranchName(branchItem.BranchName);
        // Only a branch selection writes BranchId into the view model; a student selection leaves
        // it unchanged.
        ViewModel.BranchId = branchItem.BranchId;
        // Puts -1 in the segment where the student path carries the parent id.
        RemoteDocumentEndPoint = $"LostAndFounds/GetRemoteDocsForLostAndFounds/{schoolName}/{branchName}/-1";
        UploadsEndPoint = $"LostAndFounds/{schoolName}/{branchName}/-1";
        this.mainAttachmentsPanel.FilePicker.RemoteFilesEndPoint = RemoteDocumentEndPoint;
    }

    private async void UploadLostAndFoundButton_Clicked(object sender, EventArgs e)
    {
        FreezeUI();
        ViewModel.UploadIds = await mainAttachmentsPanel.mainAttachmentsHandler.UploadAttachments(UploadsEndPoint);
        // Removed attachments are reported by their source URL.
        ViewModel.RemovedUploadURLs = mainAttachmentsPanel.mainAttachmentsHandler.RemovedItems.Select(r => r.SourceUrl).ToList();
        StudentInfoDTO st = null;
        // The selected student is passed as the event sender only in the parent role, otherwise
        // the sender is null.
        if (IsParent)
        {
            st = studentItem;
        }
        UploadTapped?.Invoke(st, null);
    }

    private void OnEditorTextChanged(object sender, TextChangedEventArgs e)
    {

    }

    private void OnEditorCompleted(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Disables the grid, the button and the current modal page; UnFreezeUI re-enables all three.
    /// </summary>
    public void FreezeUI()
    {
        mainGrid.IsEnabled = false;
        UploadButton.IsEnabled = false;
        ModelViewPage.CurrentModalViewPage.FreezeUI();
    }

    public void UnFreezeUI()
    {
        mainGrid.IsEnabled = true;
        UploadButton.IsEnabled= true;
        ModelViewPage.CurrentModalViewPage.UnFreezeUI();
    }
}
