/*
 * Composes and sends an app notification for one branch. The constructor derives the school and
 * branch names that the attachment endpoints are built from. Picking a notification type shows or
 * hides the targeted panel. The audience and grade taps open modal selector pages that are kept in
 * fields, and the send handler later reads their selections. Sending checks the targeted
 * selections, freezes the UI, builds the grade and audience strings, uploads attachments and posts
 * the DTO through NotificationHandler, then reports the returned status.
 */
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Notification;
using TalvoTec.Custom.AccountTemplates.Services;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.SubPages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalvoTec.Custom.AccountTemplates.Views;

public partial class NotificationSendPage : ContentPage, IFreezableView
{
    private string _branchName;
    private string _branchSchoolName;
    private int? _branchId;
    private int? _numBranches;
    /// <summary>
    /// These are properties, so they read the name fields each time they are used; the fields must
    /// be set before the endpoints are read.
    /// </summary>
    private string RemoteDocumentEndPoint => "Notifications/GetRemoteDocsForAnnoucements" + "/" + _branchSchoolName + "/" + _branchName;
    private string UploadsEndPoint => "Notifications/" + _branchSchoolName + "/" + _branchName;
    private GradeSelectionPage gradesSelectionPage;
    private AudienceSelectionPage audienceSelectionPage;
    private string targetAudiences = null;

    Dictionary<int, GradeSelectionPage> gradePageDictionary = new Dictionary<int, GradeSelectionPage>();

    public NotificationSendPage(int branchId, string branchName, int numBranches)
    {
        InitializeComponent();
        InitUI();
        _branchSchoolName = branchName;
        _branchId = branchId;
        _numBranches = numBranches;
        // Both stored names come from the same branchName argument, conditioned by SchoolHelper,
        // and must be assigned before the next statement reads RemoteDocumentEndPoint.
        _branchSchoolName = SchoolHelper.ConditionSchoolName(branchName);
        _branchName = SchoolHelper.ConditionBranchName(branchName);

        // The endpoint string is evaluated here once, from the names set just above.
        mainAttachmentsPanel.FilePicker.RemoteFilesEndPoint = RemoteDocumentEndPoint;
    }

    private void InitUI()
    {
        // Selecting index 0 gives the picker a starting item, which every handler reads as a
        // Tuple<string, string> through Item1.
        AppNotificationTypePicker.ItemsSource = AppNotificationType.GetSendAppNotificationTypes();
        AppNotificationTypePicker.SelectedIndex = 0;
    }


    /// <summary>
    /// A non-null audience is returned unchanged; otherwise the audience comes from the picker key.
    /// A key exactly equal to Broadcast gives null, and a key containing Broadcast gives its first
    /// non-empty piece after splitting on it, so Broadcast followed by "Teacher" yields "Teacher".
    /// </summary>
    private string FinalizeTargetAudience(string _currentAudience)
    {
        if (_currentAudience is null)
        {
            var _appNotificationType = (AppNotificationTypePicker.SelectedItem as Tuple<string, string>).Item1;
            string _tempString = _appNotificationType.ToString();

            if (_tempString.Contains(AppNotificationType.Broadcast))
            {
                if (_tempString == AppNotificationType.Broadcast)
                    return null;
                else
                    return _tempString.Split(new[] { AppNotificationType.Broadcast }, StringSplitOptions.RemoveEmptyEntries)[0];
            }
            else
                return null;
        }
        else
            return _currentAudience;
    }

    async void NotificationSendButton_Clicked(System.Object sender, System.EventArgs e)
    {
        string? tempBranchId = null;
        // Targeted sends need both selector pages with selections. With an audience but no grades,
        // a Parent or Teacher match (substring) blocks the send, a SchoolAdmin or
        // SchoolCoordinator match falls back to a branch token such as "BranchId7#" for branch 7,
        // and any other audience proceeds without grades.
        if ((AppNotificationTypePicker.SelectedItem as Tuple<string, string>).Item1.ToString() == AppNotificationType.Targeted)
        {
            if (audienceSelectionPage is null || audienceSelectionPage.SelectedAudience is null || gradesSelectionPage is null || gradesSelectionPage.SelectedModelIds is null)
            {
                if (audienceSelectionPage?.SelectedAudience is not null)
                {
                    if (audienceSelectionPage.SelectedAudience.Contains("Parent") || audienceSelectionPage.SelectedAudience.Contains("Teacher"))
                    {
                        await DisplayAlert("Incomplete Form", "Please choose target grades before sending notification to Teachers or Parents.", "Ok");
                        return;
                    }
                    else if (audienceSelectionPage.SelectedAudience.Contains("SchoolAdmin") || audienceSelectionPage.SelectedAudience.Contains("SchoolCoordinator"))
                        tempBranchId = "BranchId" + _branchId.ToString() + "#";
                }
                else
                {
                    await DisplayAlert("Incomplete Form", "Please choose target audience and grades before sending notification.", "Ok");
                    return;
                }
            }
        }

        // Freezing happens only after validation, so the early returns leave the form usable.
        FreezeUI();
        var selectedAudience = audienceSelectionPage is null ? null : audienceSelectionPage.SelectedAudience;
        var selectedGradeIds = gradesSelectionPage is null ? null : gradesSelectionPage.SelectedModelIds;

        // Grade ids get a trailing '#' if they contain none, so "3" becomes "3#" while "3#4" is
        // left as is.
        if (selectedGradeIds is not null && !selectedGradeIds.Contains("#"))
            selectedGradeIds += "#";

        // Select-all overrides any individual grade ids.
        if (gradesSelectionPage is not null)
        {
            if (gradesSelectionPage.SelectAllModels)
                selectedGradeIds = "AllGrades#";
        }

        // The branch token is used only when no grade ids were chosen.
        if (selectedGradeIds is null && tempBranchId is not null)
            selectedGradeIds = tempBranchId;

        selectedAudience = FinalizeTargetAudience(selectedAudience);
        

        // Attachments are uploaded before the DTO is built so their ids travel with it.
        List<int>? uploadIds = await mainAttachmentsPanel.mainAttachmentsHandler.UploadAttachments(UploadsEndPoint);

        var dto = new AppNotificationDTO()
        {
            Notification = new AppNotification
            {
                Title = titleEntry.Text is null || titleEntry.Text == "" ? "Announcement" : titleEntry.Text,
                SubTitle = "",
                Description = detailsEditor.Text?.Replace("\r", "\n"),
                TargetRoles = selectedAudience,
                DetailTitle = titleEntry.Text,
                DetailDescription = detailsEditor.Text,
                DetailImageUrl = StaticReferences.RemoteServerUrl + "/Images/" + AppConfig.ImageFolderGUID + "/" + _branchSchoolName + "_Logo.png",
                AppNotificationType = (AppNotificationTypePicker.SelectedItem as Tuple<string, string>).Item1.ToString(),
                GradeIds = selectedGradeIds,
                BranchId = _branchId.Value,
            },
            UploadIds = uploadIds,
        };

        // Any positive status means success, -1 means missing roles, and anything else is reported
        // as a system error.
        int sendStatus = await NotificationHandler.SendNotification(dto);

        if (sendStatus > 0)
        {
            await DisplayAlert("Success", "Notification sent successfully.", "Ok");
            // After the page is popped, UnFreezeUI below still runs on it.
            await Shell.Current.Navigation.PopAsync();
        }

        else if (sendStatus == -1)
            await DisplayAlert("Roles Missing", "Notification was not sent because these roles were not found in the system.", "Ok");

        else
            await DisplayAlert("System Error", "Notification could not be sent successfully.", "Ok");


        UnFreezeUI();
    }

    void OnEditorCompleted(System.Object sender, System.EventArgs e)
    {
    }

    void OnEditorTextChanged(System.Object sender, TextChangedEventArgs e)
    {
    }

    void AppNotificationTypePicker_SelectedIndexChanged(System.Object sender, System.EventArgs e)
    {
        if ((AppNotificationTypePicker.SelectedItem as Tuple<string, string>).Item1.ToString() == AppNotificationType.Targeted)
        {
            TargetedPanel.IsVisible = true;
        }
        else
            TargetedPanel.IsVisible = false;
    }

    async void ChooseAudience_Tapped(System.Object sender, TappedEventArgs e)
    {
        FreezeUI();
        // The audience page is created once and reused, so its selection persists between taps.
        audienceSelectionPage = audienceSelectionPage is null ? new AudienceSelectionPage() : audienceSelectionPage;
        await Shell.Current.Navigation.PushModalAsync(audienceSelectionPage);
        UnFreezeUI();

    }

    async void ChooseGrade_Tapped(System.Object sender, TappedEventArgs e)
    {
        FreezeUI();
        await DisplayGradeSelectionPage();
        UnFreezeUI();
    }

    async Task DisplayGradeSelectionPage()
    {
        // An existing grade page is reused only when there is more than one branch; otherwise,
        // including when the branch count is null, each tap builds and loads a fresh page.
        if (!(gradesSelectionPage is not null && _numBranches > 1))
        {
            gradesSelectionPage = new GradeSelectionPage(StaticReferences.ActiveModelId, _branchId.Value, StaticReferences.CurrentRole, "GradeSelectionViewDataTemplate");
            await gradesSelectionPage.LoadModels(true);
        }

        await Shell.Current.Navigation.PushModalAsync(gradesSelectionPage);
    }

    void TapGestureRecognizer_Tapped(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {

    }

    /// <summary>
    /// Disabling the send button while frozen stops a second tap from starting another send during
    /// the awaits.
    /// </summary>
    public void FreezeUI()
    {
        mainActivityIndicator.IsRunning = true;
        BlockerVerticalLayout.IsVisible = true;
        NotificationSendButton.IsEnabled = false;
    }

    public void UnFreezeUI()
    {
        mainActivityIndicator.IsRunning = false;
        BlockerVerticalLayout.IsVisible = false;
        NotificationSendButton.IsEnabled = true;
    }
}
