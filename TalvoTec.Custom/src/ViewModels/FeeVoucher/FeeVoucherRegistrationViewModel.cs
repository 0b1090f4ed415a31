/*
 * Loads the fee voucher list for a host page and turns each entry into a list cell with its own
 * sub view and animatable item. Callers set the filter properties (branch, model name and id,
 * month) before a refresh, because they are joined into the request path in that order.
 * FetchEndPoint is virtual, so subclasses replace only the route prefix and keep the whole load
 * path.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.AccountTemplates.Views.SubViews.FeeVouchers;
using TalvoTec.Custom.Pages.SubViews.FeeVouchers;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;

namespace TalvoTec.Custom.ViewModels.FeeVoucher
{
    public class FeeVoucherRegistrationViewModel : ModelViewHostViewModel
    {
        public string VoucherMonth { get; set; } = string.Empty;
        public int BranchId { get; set; }
        public string ModelName { get; set; }
        public string ModelDisplayName { get; set; }
        public int ModelId { get; set; }
        public int GradeId { get; set; }
        public virtual string FetchEndPoint { get; set; } = "FeeVouchers/GetExistingFeeVouchers/";
        public double? GradeMonthlyFee { get; set; }

        protected async override Task<bool> GetCollectionDataFromServer()
        {
            // Path example: with prefix P, role R, branch 3, model name Grade, id 7 and the
            // default empty month, the request is P + "R/3/Grade/7/", ending in a trailing slash.
            var response = await StaticReferences.HttpCommsObject.GetEntity<List<FeeVoucherItemDTO>>(FetchEndPoint + StaticReferences.CurrentRole + "/" + BranchId.ToString() + "/" + ModelName + "/" + ModelId .ToString() + "/" + VoucherMonth, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {
                // Sorting by date ascending and then reversing gives newest first; each entry gets
                // a fresh sub view, so no view instance is shared between cells.
                var allEvents = response.Object
                .OrderBy(x => x.DateTime).Reverse()
                .Select(la =>
                {
                    var subview = new FeeVoucherItemSubView();
                    var viewModel = new FeeVoucherItemViewModel(la);
                    return new ListInfoAppViewModel() { IsDefaultOrCustomView = false, ContentView = subview, Model = viewModel, ModelId = viewModel.ModelId, IsAnimatableModel = true };
                }).ToList();
                // The collection is refreshed in place before the base call runs; a null payload
                // skips both steps and reports false.
                AppHelper.RefreshCollection<ListInfoAppViewModel>(ModelsCollection, allEvents);
                return await base.GetCollectionDataFromServer();
            }
            return false;
        }
    }
}
