/*
 * Shows one fee voucher for editing, bound directly to the voucher detail DTO it is given, and
 * manages the voucher's attachments and additional charges. The constructor loads the existing
 * uploads into the attachments panel. It then derives the upload and remote-document paths from
 * the voucher's school name, branch name and model id. On submit, the view is frozen, new
 * attachments are uploaded, removed attachment URLs are recorded on the DTO, and UploadTapped is
 * raised for the host. Additional charges can be added only for charge types not yet present, and
 * are deleted by type.
 */
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ModelViews;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.Pages.SubViews.FeeVouchers;

public partial class FeeVoucherView : ContentView, IFreezableView
{
    int studentId    ;
    FeeVoucherDetailDTO ViewModel;
    string RemoteDocumentEndPoint, UploadsEndPoint;
    
    public event EventHandler UploadTapped;

    public FeeVoucherView(FeeVoucherDetailDTO vm)
    {
        InitializeComponent();
        ViewModel = vm;
        this.BindingContext = ViewModel;
        // The handler keeps the loaded uploads, and on submit its RemovedItems supplies the URLs
        // reported as removed.
        mainAttachmentsPanel.mainAttachmentsHandler.InitializeAttachmentsView(ViewModel.Uploads);
        InitializeUploadEndPointForStaffFeeVoucher();
    }

    void InitializeUploadEndPointForStaffFeeVoucher()
    {
        string schoolName = ViewModel.BranchSchoolName;
        string branchName = ViewModel.BranchName;
        string modelId = ViewModel.ModelId.ToString();

        // Both paths share the school, branch and model segments; for example, school "A", branch
        // "B" and model 7 give an uploads path of FeeVouchers/A/B/7. Only the remote path goes to
        // the file picker, while the uploads path is used at submit.
        RemoteDocumentEndPoint = $"FeeVouchers/GetRemoteDocsForStaffFeeVouchers/{schoolName}/{branchName}/{modelId}";
        UploadsEndPoint = $"FeeVouchers/{schoolName}/{branchName}/{modelId}";
        mainAttachmentsPanel.FilePicker.RemoteFilesEndPoint = RemoteDocumentEndPoint;
    }
    private void OnEditorTextChanged(object sender, TextChangedEventArgs e)
    {

    }

    private void OnEditorCompleted(object sender, EventArgs e)
    {
     
    }

    public void FreezeUI()
    {
        mainGrid.IsEnabled = false;
        UploadButton.IsEnabled = false;
        // Also freezes the current modal page, so the whole modal is disabled and not only this
        // view.
        ModelViewPage.CurrentModalViewPage.FreezeUI();
    }
    public void UnFreezeUI()
    {
        mainGrid.IsEnabled = true;
        UploadButton.IsEnabled = true;
        ModelViewPage.CurrentModalViewPage.UnFreezeUI();
    }

    private async void SubmitButton_Tapped(object sender, TappedEventArgs e)
    {
        FreezeUI();
       
        // Uploading finishes before the event is raised, so the DTO already holds the new upload
        // ids when subscribers receive it.
        ViewModel.UploadIds = await mainAttachmentsPanel.mainAttachmentsHandler.UploadAttachments(UploadsEndPoint);
        ViewModel.RemovedUploadURLs = mainAttachmentsPanel.mainAttachmentsHandler.RemovedItems.Select(r => r.SourceUrl).ToList();

        if (UploadTapped != null)
        {
            //schoolGradeParentIds tuple , index 0 = admin staff id who accepted voucher, index 1 = parentId, index 2 = gradeId
            UploadTapped(Tuple.Create(ViewModel.AccountantId,ViewModel.ParentId, ViewModel.GradeId), null);
        }



    }

    async void AddAdditionalChargeTapped(object sender, TappedEventArgs e)
    {
        List<string> choices = new();
        List<AdditionalFeeChargeTypes> choicesValues = new();

        var existingCharges  = ViewModel.AdditionalFeeCharges.Select(a =>a.AdditionalFeeChargeType).ToList();

        // Charge types already on the voucher are skipped, which keeps each type at most once. The
        // names list and the values list are filled in step, so they share indices.
        foreach (AdditionalFeeChargeTypes charge in Enum.GetValues(typeof(AdditionalFeeChargeTypes)))
        {
            if (!existingCharges.Contains(charge))
            {
                choices.Add(AppEnums.GetDisplayNameFromEnumValue(charge));
                choicesValues.Add(charge);
            }
        }

        string action = await Shell.Current.DisplayActionSheet("Choose Charge Type", "Cancel", null, choices.ToArray());

        // The sheet returns "Cancel" for the cancel button and null when it is dismissed; either
        // case leaves the charges unchanged.
        if (action == null || action == "Cancel")
        {
            return;
        }

        // For example, with three types and the first already present, choices holds the other two
        // names, and picking the second maps to choicesValues[1].
        AdditionalFeeChargeTypes actionValue = choicesValues[choices.IndexOf(action)];

        ViewModel.AdditionalFeeCharges.Add(new ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee.AdditionalFeeCharge()
        {
            AdditionalFeeChargeType = actionValue
        });

    }

    private void DeleteTapped(object sender, TappedEventArgs e)
    {
        var image = sender as Image;
        var context = image.BindingContext as ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee.AdditionalFeeCharge;
        // Matching by type rather than by reference is enough here, because the add path allows
        // only one charge per type.
        var charge = ViewModel.AdditionalFeeCharges.Where(a => a.AdditionalFeeChargeType == context.AdditionalFeeChargeType).FirstOrDefault();

        if (charge != null)
        {
            ViewModel.AdditionalFeeCharges.Remove(charge);
        }
    }
}
