/*
 * Shows a fee voucher's details read-only, bound to the DTO passed in, and lets certain roles act
 * on it. Tapping comments shows them in an alert, or, for staff users who are admins or
 * accountants, can open an edit page whose popped event PUTs the new text to the server and keeps
 * it locally only on success. Processing a fee fetches the student's parents and opens an amount
 * collection page stamped with the accountant or auditor id, closing it once the amount is
 * confirmed. Printing posts a printing DTO built from the voucher for the current branch and opens
 * the returned location externally.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Pages;
using TalvoTec.Custom.Pages.SubPages.FeeVouchers;
using TalvoTec.Custom.ViewModels.FeeVoucher;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;

namespace TalvoTec.Custom.Pages.SubViews.FeeVouchers;

public partial class FeeVoucherViewReadOnly : ContentView
{
    /// <summary>
    /// Same object as the BindingContext; the handlers read ids, amounts and comments from it, and
    /// a saved comment is written back here so later comparisons and views use the new text.
    /// </summary>
    private FeeVoucherDetailDTO ViewModel;

    #region Constructor
    public FeeVoucherViewReadOnly(FeeVoucherDetailDTO vm)
    {
        InitializeComponent();
        this.BindingContext = vm;
        this.ViewModel = vm; 
        
        mainAttachmentsPanel.mainAttachmentsHandler.InitializeAttachmentsView(vm.Uploads);
        
        if (StaticReferences.IsCurrentRoleAStaffRole)
        { this.mainIssueDateLabel.IsVisible = true; } // Making it Visible only for Staff Roles.
        // Only a null StaffComments hides the label for students; an empty string still leaves it
        // visible.
        if(StaticReferences.IsCurrentRoleAStudentRole && this.ViewModel.StaffComments == null)
        { this.commentsLabel.IsVisible = false;}
    }
    #endregion


    #region Input Events
    private void OnEditorTextChanged(object sender, TextChangedEventArgs e)
    { }

    private void OnEditorCompleted(object sender, EventArgs e)
    { }
    #endregion


    #region Comments Fields
    private async void CommentsTapped(object sender, TappedEventArgs e)
    {
        // Every user defaults to viewing; only staff users who are admins or accountants get the
        // View/Edit sheet, and cancelling or dismissing it (null result) exits without showing
        // anything.
        string actionToPerform = "View";
        if (StaticReferences.IsCurrentRoleAStaffRole)
        {
            if (StaticReferences.IsUserAnAdmin || StaticReferences.IsUserAnAccountant)
            {
                string result = await Application.Current.MainPage.DisplayActionSheet("Choose Action", "Cancel", null, ["View", "Edit"]);
                if (result == null || result == "Cancel")
                { return; }
                actionToPerform = result;
            }
        }


        if(actionToPerform == "Edit")
        {
            // The page is prefilled with the current comments, and its PagePopped event hands back
            // the entered text for saving.
            CustomUserInputPage page = new CustomUserInputPage("Enter Comments Below", this.ViewModel.StaffComments);
            page.PagePopped += CommentsPage_PagePopped;
            await Shell.Current.Navigation.PushModalAsync(page);
        }
        else
        {
            if (string.IsNullOrEmpty(ViewModel.StaffComments))
            { await Application.Current.MainPage.DisplayAlert("Comments", "No comments have been added.", "Ok"); }
            else
            { await Application.Current.MainPage.DisplayAlert("Comments", ViewModel.StaffComments, "Ok"); }
        }
    }
    
    private async void CommentsPage_PagePopped(object? sender, EventArgs e)
    {
        // The entered text arrives as the sender; unchanged text sends no request, and a
        // non-string sender reads as null, so it matches comments that are still null.
        if ((sender as string) == this.ViewModel.StaffComments)
        { return; }
        string route = $"FeeVouchers/UpdateFeeVoucherComments/";

        // With ModelId 42 the route becomes "FeeVouchers/UpdateFeeVoucherComments/42"; the local
        // comments change only after a success status, so a failed save keeps the old text.
        var result = await StaticReferences.HttpCommsObject.PutEntity(sender as string, $"{route}{this.ViewModel.ModelId.ToString()}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        if (result.IsSuccessStatusCode)
        { this.ViewModel.StaffComments = sender as string; }
        else
        { await Application.Current.MainPage.DisplayAlert("Server Error", "Could not update the comments.\nPlease try again.", "Ok"); }
    }
    #endregion


    #region Process Fee Tapped Event
    private async void ProcessFeeTapped(object sender, TappedEventArgs e)
    {
        // Exit Here if neither Accounts nor Auditor.
        if (!StaticReferences.IsCurrentRoleAnAuditorRole && !StaticReferences.IsCurrentRoleAnAccountsRole)
        { return; }
        await Animator.SpongeEffect(sender, AnimationSpeed.Fast);
        // We need Parent's Name Associated with the Student for both the Roles:
        List<Tuple<int, string>> parentsList = await StudentHelper.GetAllParentDetailsForStudent(ViewModel.StudentId);
        // Without any parent names the collection page cannot be filled, so the tap ends silently.
        if (parentsList == null || parentsList.Count == 0)
        { return; } // Don't handle as if I can't fetch any relevant parents, I can't proceed.

        // Exactly one id is set; a user in both roles is recorded as accountant, because the
        // accounts check comes first.
        int? accountantIdToPut = null, auditorIdToPut = null;
        if (StaticReferences.IsCurrentRoleAnAccountsRole)
        { accountantIdToPut = StaticReferences.ActiveModelId; }
        else
        { auditorIdToPut = StaticReferences.ActiveModelId; }
            
        var pageToPush = new FeeVoucherAmountCollectionPage(new ModelsSharedProject.DataModels.DTOs.AppDTOs.Application.PaymentCollectionDTO()
        {
            ModelId = this.ViewModel.ModelId, StudentId = this.ViewModel.StudentId,
            Receivable = this.ViewModel.Receivable, 
            AccountantId = accountantIdToPut, AuditorId = auditorIdToPut,
            ParentNames = parentsList
        });
        // Subscribed before pushing, so confirmation closes the modal page through the handler
        // below.
        pageToPush.AmountConfirmed += AmountCollectionPage_AmountConfirmed;
        await Shell.Current.Navigation.PushModalAsync(pageToPush);
    }
    
    // This Event gets triggered when the Amount is Confirmed by the Amount Collection Page.
    private async void AmountCollectionPage_AmountConfirmed(object? sender, EventArgs e)
    { await Shell.Current.Navigation.PopModalAsync(); }
    #endregion


    #region Print Voucher Tapped Event
    private async void PrintVoucherTapped(object sender, TappedEventArgs e)
    {
        // Exit Here if neither Accounts nor Auditor.
        if (!StaticReferences.IsCurrentRoleAnAuditorRole && !StaticReferences.IsCurrentRoleAnAccountsRole)
        { return; }
        await Animator.SpongeEffect(sender, AnimationSpeed.Fast);
        // A null BranchId turns into an empty string in the route, leaving it ending in
        // "GetFeeVoucherTemplate/".
        int? branchId = StaticReferences.CurrentlySelectedAppPolicy.BranchId;


        #region Send Printing DTO and Receive a Temp File Location in return to Open in Default Local PDF Browser
        var httpComms = StaticReferences.HttpCommsObject;
        // FatherName takes the first parent name or null if there are none; FeePeriod is the month
        // abbreviation and four-digit year joined by a hyphen; IssueDate requires CreationDateTime
        // to have a value, since .Value throws otherwise.
        FeeVoucherPrintingDTO dataToSend = new FeeVoucherPrintingDTO()
        {
            StudentId = ViewModel.StudentId,
            StudentName = ViewModel.StudentName,
            FatherName = ViewModel.ParentNames.FirstOrDefault(),
            VoucherNumber = ViewModel.VoucherNumber,
            ClassSection = ViewModel.GradeName,
            FeePeriod = ViewModel.VoucherDate.ToString("MMM-yyyy"),
            DueDate = ViewModel.DueDate,
            IssueDate = ViewModel.CreationDateTime!.Value,
            FineAfterDueDate = ViewModel.LatePenalty
        };
        // Each additional charge becomes one component named by its charge type's display name;
        // every charge must carry a non-null Amount, which is converted to double.
        dataToSend.FeeComponents = ViewModel.AdditionalFeeCharges.Select(x=>
        { 
            return new FeeComponentDTO()
            { Amount = (double)x.Amount!.Value, Name = AppEnums.GetDisplayNameFromEnumValue(x.AdditionalFeeChargeType!) }; 
        }).ToList();
        // Both receivable amounts must be set; the printing DTO carries them as doubles.
        dataToSend.NetPayableWithinDueDate = (double)ViewModel.ReceivableBeforeDueDate!.Value;
        dataToSend.NetPayableAfterDueDate = (double)ViewModel.ReceivableAfterDueDate!.Value;
        
        string route = $"Schools/GetFeeVoucherTemplate/";
        var response = await httpComms.PostEntityGetEntity<FeeVoucherPrintingDTO, TempLocationDTO>(dataToSend,
                route + branchId.ToString(),
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        // The returned data is the location to open; a null object opens nothing and shows no
        // message.
        if(response.Object != null)
        { await AppUtilities.OpenRemoteFileInExternalBrowser(response.Object.Data); }
        #endregion
    }
    #endregion
}
