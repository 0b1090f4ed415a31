/*
 * A fee voucher page for deleted vouchers. It reuses the base page's Reset and then hides edit and
 * delete and turns the status button off. These flags are set after the base constructor's Reset,
 * and Reset is not overridden here, so any later Reset call reapplies the base rules.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages.SubViews.FeeVouchers;
using TalvoTec.Custom.ViewModels;
using TalvoTec.Custom.ViewModels.FeeVoucher;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using Newtonsoft.Json;

namespace TalvoTec.Custom.ModelViews;

public class DeletedFeeVoucherModelViewPage : FeeVoucherModelViewPage
{
    public DeletedFeeVoucherModelViewPage(FeeVoucherDetailDTO FeeVoucherDetailViewModel) : base(FeeVoucherDetailViewModel)
    {
        this.HideEditDiscardButton = true;
        this.HideDeleteButton = true;
        this.ShowStatusButton = false;
    }
}
