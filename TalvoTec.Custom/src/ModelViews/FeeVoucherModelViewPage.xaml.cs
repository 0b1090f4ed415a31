/*
 * Shows one fee voucher. The constructor saves the DTO as a JSON string, reads the admin-role flag
 * and calls Reset. Reset deserializes a new copy of the DTO, builds a FeeVoucherViewModel with
 * editable and read-only views, and clears FreezeDueDateAutoAdjustment on that copy. It then sets
 * button visibility. A date-and-status check runs last and decides edit/discard and delete for
 * every voucher, new or existing.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages.SubViews.FeeVouchers;
using TalvoTec.Custom.ViewModels;
using TalvoTec.Custom.ViewModels.FeeVoucher;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using ModelsSharedProject.DataModels.Custom.Helpers;
using Newtonsoft.Json;

namespace TalvoTec.Custom.ModelViews;

public class FeeVoucherModelViewPage : ModelViewPage
{
    bool IsAdminOnly = false;
    public override ModelViewViewModel MVVM { get; set; }
    public FeeVoucherModelViewPage(FeeVoucherDetailDTO FeeVoucherDetailViewModel)
    {
        this.OriginalViewModel = JsonConvert.SerializeObject(FeeVoucherDetailViewModel, AppConfig.JsonSerializerSettings);
        IsAdminOnly = StaticReferences.IsCurrentRoleAnAdminRole;
        Reset();
    }
    protected override void Reset()
    {
        var deserializedModel = JsonConvert.DeserializeObject<FeeVoucherDetailDTO>(this.OriginalViewModel, AppConfig.JsonSerializerSettings);

        this.Title = "FeeVoucher Details";

        this.MVVM = new FeeVoucherViewModel
        {
            ModelPK = deserializedModel.ModelId.ToString(),
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
            DisplayHelper = this,
            HostModelViewPage = this,
            FeeVoucherDetailViewModel = deserializedModel,
            RootView = new FeeVoucherView(deserializedModel),
            RootViewReadOnly = new FeeVoucherViewReadOnly(deserializedModel),
        };

        // This is set on the same instance that was just given to the view model and both views,
        // after they were constructed.
        deserializedModel.FreezeDueDateAutoAdjustment = false;

        RegisterRootViewEvents(deserializedModel);

        this.ShowStatusButton = true;
        this.HideSaveButton = true;
        this.MVVM.RootView.IsEnabled = false;

        // This branch's edit and delete flags are overwritten by the date check below in every
        // case. What this branch still controls is enabling the editor for a new voucher.
        if (deserializedModel.IsNewModel)
        {
            this.MVVM.RootView.IsEnabled = true;
            this.HideEditDiscardButton = true;
            this.HideDeleteButton = true;
        }
        else
        {
            this.HideEditDiscardButton = false;
        }

        // The check below compares against this current date and time. For example, a May 2025
        // voucher checked in June 2025 has its edit and delete hidden. A June 2025 voucher that is
        // not Paid keeps both shown.
        var pakistanTime = AppHelper.GetPakistanDateTime(false);
        // Year and month are compared together, so a voucher for 2026-01 against a current
        // 2025-06 counts as later and stays open.
        if ((deserializedModel.VoucherDate.Year > pakistanTime.Year
            || (deserializedModel.VoucherDate.Year == pakistanTime.Year && deserializedModel.VoucherDate.Month >= pakistanTime.Month))
            && deserializedModel.Status != ModelsSharedProject.DataModels.Custom.Enums.FeeVoucherStatus.Paid)
        {
            this.HideEditDiscardButton = false;
            this.HideDeleteButton = false;
        }
        else
        {
            this.HideEditDiscardButton = true;
            this.HideDeleteButton = true;
        }
    }
}
