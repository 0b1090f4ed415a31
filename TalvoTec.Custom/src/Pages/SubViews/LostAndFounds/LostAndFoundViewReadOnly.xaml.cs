/*
 * Shows a lost-and-found item read-only, with its attachments and a single action button whose
 * meaning depends on the item's status, whether the item is lost or found, and IsParent. The
 * constructor binds the DTO, loads the attachments and sets up the button. A click claims the item
 * (fetch the parent's students, then pick one), settles a dispute (fetch the claimants, then pick
 * the owner) or resolves the item at once. Each path ends in one PUT that reports the status the
 * server returns and closes the modal. The button's text is shared state: both the click handler
 * and the submission branch on it.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Helpers;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound;
using Newtonsoft.Json;
using TalvoTec.Custom.Pages.SubViews.LostAndFounds;
using ModelsSharedProject;

namespace TalvoTec.Custom.Pages.SubViews.LostAndFounds;

public partial class LostAndFoundViewReadOnly : ContentView
{
    /// <summary>
    /// Alerts go through this page because the view is not a page itself.
    /// </summary>
    Page DisplayHelper;
    LostAndFoundDetailDTO ViewModel;
    /// <summary>
    /// Holds whichever list the latest click loaded: the parent's students for a claim, or the
    /// dispute claimants for staff. The picker's returned index points into this list, so its order
    /// must match what the picker showed.
    /// </summary>
    List<StudentInfoDTO> students;
    /// <summary>
    /// Filled only when Claim is clicked on an item that is already ClaimSubmitted or Disputed. It
    /// is used to refuse a second claim for the same student.
    /// </summary>
    List<StudentInfoDTO>? studentClaimants;
    private bool IsParent { get; set; }
    private bool IsReportedByParent { get; set; }

    public LostAndFoundViewReadOnly(LostAndFoundDetailDTO vm, Page _displayHelper)
    {
        InitializeComponent();
        ViewModel = vm;
        DisplayHelper = _displayHelper;
        IsReportedByParent = AuthorizedAppRoles.IsStudentRole(ViewModel.ReporterRole);
        IsParent = StaticReferences.IsCurrentRoleAStudentRole;

        BindingContext = ViewModel;
        // Hands the item's uploads to the attachments panel so it can show them.
        mainAttachmentsPanel.mainAttachmentsHandler.InitializeAttachmentsView(ViewModel.Uploads);
        InitializeStatus();
        InitializeUI();
    }
    private void InitializeUI()
    {  
  
    }
    private void InitializeStatus()
    {
        // The colour is set before the early return, so resolved items still get their status
        // colour.
        StatusLabel.TextColor = LostAndFoundAppHelper.GetStatusColor(ViewModel.Status);
        if (ViewModel.Status == LostAndFoundStatus.Resolved)
        { // If item is already resolved, no one can do anything anymore
            ClaimDisputeOrResolveButton.IsVisible = false;
            return;
        }

        // Initialize Claim Dispute or Resolve Button
        if (ViewModel.ItemType == LostAndFoundItemType.Found)
        {
            if (!IsParent)
            { // Item was Found. Staff can mark it as resolved
                ClaimDisputeOrResolveButton.Text = "Resolve";
                ClaimDisputeOrResolveButton.IsEnabled = true;
            }
            else
            { // A parent cannot act on a found item from this view
                ClaimDisputeOrResolveButton.IsVisible = false;
            }
        }
        else
        { // Item is Lost
            if (IsParent)
            { // Parent wants to Claim this item
                ClaimDisputeOrResolveButton.Text = "Claim";
            }
            else
            { // Staff wants to resolve the item
                ClaimDisputeOrResolveButton.Text = "Resolve";
                // For a lost item, staff get no button while it is under review.
                if (ViewModel.Status == LostAndFoundStatus.UnderReview)
                {
                    ClaimDisputeOrResolveButton.IsVisible = false;
                }
                
            }
        }
    }
    private void OnEditorTextChanged(object sender, TextChangedEventArgs e)
    {
    }
    private void OnEditorCompleted(object sender, EventArgs e)
    {
    }

    //-----------------------------------------------------------------------------------

    private async void ClaimDisputeOrResolveButton_Clicked(object sender, EventArgs e)
    {
        // The button text picks the path. "Claim" is the parent path. Staff on a Disputed item
        // must choose an owner. Any other case resolves at once with no student.
        if(ClaimDisputeOrResolveButton.Text == "Claim")
        {
            // Initialize process to allow parent to claim (NOT useful for staff to Claim because they will need to mention if its claim/dispute during submission)
            var response = await StaticReferences.HttpCommsObject.GetEntity<List<StudentInfoDTO>>("Students/GetStudentInfoForParent", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            students = response.Object!;
            // Only a null list stops here. An empty list still opens an empty picker.
            if (students == null)
            {
                await DisplayHelper.DisplayAlert("No Student Registered", "Items can only be claimed for registered students.", "Ok");
                return;
            }
            if (ViewModel.Status == LostAndFoundStatus.ClaimSubmitted || ViewModel.Status == LostAndFoundStatus.Disputed)
            {
                // Loads the existing claimants so the picker callback can refuse a student who has
                // already claimed this item.
                response = await StaticReferences.HttpCommsObject.GetEntity<List<StudentInfoDTO>>("LostAndFounds/GetDisputeClaimants/" + ViewModel.ModelId, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
                studentClaimants = response.Object;
            }
            // The picker lists names in the same order as students, so the chosen index maps
            // straight back to a student.
            CustomPickerPopupPage popup = new(students.Select(s => s.Name).ToList(), "Which student are you claiming this item for?", "Choose a Student");
            popup.Popped += StudentPickerPopup_Popped;
            await Shell.Current.Navigation.PushModalAsync(popup);
        }
        else if(ViewModel.Status == LostAndFoundStatus.Disputed)
        {
            // Initialize process to allow staff to resolve the dispute
            var response = await StaticReferences.HttpCommsObject.GetEntity<List<StudentInfoDTO>>("LostAndFounds/GetDisputeClaimants/" + ViewModel.ModelId, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            students = response.Object!;
            if (students == null)
            {
                await DisplayHelper.DisplayAlert("No Claiming Students Found", "Disputes can only be resolved if someone has claimed them.", "Ok");
                return;
            }
            // Name and grade appear on two lines to help tell claimants apart.
            CustomPickerPopupPage popup = new(students.Select(s => s.Name + "\n" + s.GradeName).ToList(), "Which student does this item belong to?", "Choose a Student");
            popup.Popped += DisputedStudentPickerPopup_Popped;
            await Shell.Current.Navigation.PushModalAsync(popup);
        }
        else
        {
            // Mark the Item as resolved
            SubmitClaimOrResolveItem(null, LostAndFoundStatus.Resolved);
        }
    }
    private async void DisputedStudentPickerPopup_Popped(object sender, EventArgs e)
    {
        // The sender carries the chosen index, and -1 means the picker was cancelled. Choosing the
        // second entry gives 1, which selects students[1].
        var response = Convert.ToInt32(sender);
        if (response != -1)
        {
            if (students != null)
            {
                if (students[response] is StudentInfoDTO studentItem)
                {
                    SubmitClaimOrResolveItem(studentItem, LostAndFoundStatus.Resolved);
                }
            }
        }
    }
    private async void StudentPickerPopup_Popped(object sender, EventArgs e)
    {
        var response = Convert.ToInt32(sender);
        if (response != -1)
        {
            if (students != null)
            {
                if (students[response] is StudentInfoDTO studentItem)
                {
                    if(studentClaimants != null)
                    {
                        // Claimants are matched by ModelId. If the claimants include student 7 and
                        // the parent picks student 7, the parent sees an alert and nothing is
                        // submitted.
                        if (studentClaimants.Select(sc => sc.ModelId).Contains(studentItem.ModelId))
                        {
                            await DisplayHelper.DisplayAlert("Item Already Claimed", "This item has already been claimed against this student.\nPlease wait for staff to get in touch.\nMeanwhile you can claim this item for another child.", "Ok");
                            return;
                        }
                    }
                    SubmitClaimOrResolveItem(studentItem, LostAndFoundStatus.ClaimSubmitted);
                }
            }
        }
    }

    private async void SubmitClaimOrResolveItem(StudentInfoDTO? studentItem, LostAndFoundStatus updatedStatus)
    {
        var parameter = new LostAndFoundClaimOrResolveDTO { CurrentRole = StaticReferences.CurrentRole, Status = updatedStatus };
        // Resolve uses StudentId only. It is null for a direct resolve, or the chosen owner when a
        // dispute is settled. The claim path also sends FamilyId and only runs from the parent
        // picker, so studentItem is set there.
        if(ClaimDisputeOrResolveButton.Text == "Resolve")
        { // Marking as Resolved
            parameter.StudentId = studentItem?.ModelId;
        }
        else
        { // Marking as Claim or Dispute
            parameter.FamilyId = studentItem!.FamilyId;
            parameter.StudentId = studentItem?.ModelId;
        }
        var response = await StaticReferences.HttpCommsObject.PutEntity<LostAndFoundClaimOrResolveDTO>(parameter, "LostAndFounds/ClaimDisputeOrResolveFoundItem/" + ViewModel.ModelId, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            // The response body is the status the server settled on. A claim can come back as
            // Disputed when someone else has already claimed the item.
            var updatedStatusFromServer = JsonConvert.DeserializeObject<LostAndFoundStatus>(await response.Content.ReadAsStringAsync());
            if(updatedStatusFromServer == LostAndFoundStatus.ClaimSubmitted)
            {
                await DisplayHelper.DisplayAlert("Submission Success", "Item claim submitted successfully.\nPlease wait for staff to get in touch.", "Ok");
            }
            else if(updatedStatusFromServer == LostAndFoundStatus.Disputed)
            {
                await DisplayHelper.DisplayAlert("Submission Success", "Item already had a claim, hence a dispute has been raised on your behalf.\nPlease wait for staff to get in touch.", "Ok");
            }
            else if (ViewModel.Status == LostAndFoundStatus.ClaimSubmitted)
            {
                await DisplayHelper.DisplayAlert("Submission Success", "Item has been resolved successfully.", "Ok");    
            }
            else
            {
                await DisplayHelper.DisplayAlert("Submission Success", "Dispute has been resolved successfully.", "Ok");
            }
        }
        else
        {
            await DisplayHelper.DisplayAlert("Submission Failure", "System Error, please try later", "Ok");
        }
        // Runs after both success and failure, closing the topmost modal page.
        await Shell.Current.Navigation.PopModalAsync();
    }

}
