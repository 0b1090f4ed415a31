/*
 * Keeps the inherited fee voucher list fetch intact and overrides only the route prefix, so the
 * request goes to the edited-vouchers route with the same role, branch, model name, id and month
 * suffix.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Pages.SubViews.FeeVouchers;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;

namespace TalvoTec.Custom.ViewModels.FeeVoucher
{
    public class EditedFeeVoucherRegistrationViewModel : FeeVoucherRegistrationViewModel
    {
        public override string FetchEndPoint { get; set; } = "FeeVouchers/GetExistingEditedFeeVouchers/";

    }
}
