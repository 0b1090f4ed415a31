/*
 * Drives the single fee voucher editor: assigning RootView subscribes to the view's upload event,
 * whose handler copies three ids from the sender into the detail DTO, sends it through
 * UpdateRemoteModel and pops the page on success. The detail DTO is the shared state:
 * UpdateLocalModel binds it to the views, and the delete and update paths read its ModelId as the
 * key. Before each server call the key and the stored JWT are set on the base-class properties.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Pages.SubViews.FeeVouchers;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using Newtonsoft.Json;


namespace TalvoTec.Custom.ViewModels.FeeVoucher
{
    public class FeeVoucherViewModel : ModelViewViewModel
    {
        public override string EndPointGet { get; set; } = "FeeVouchers/GetExistingFeeVouchers/";
        public override string EndPointPost { get; set; } = "FeeVouchers/PostNewFeeVoucher/";
        public override string EndPointPut { get; set; } = "FeeVouchers/UpdateFeeVoucherParameters/";
        public override string EndPointDelete { get; set; } = "FeeVouchers/DeleteFeeVoucher/";
        public FeeVoucherDetailDTO FeeVoucherDetailViewModel { get; set; }

        private View _rootView;

        public override View RootView
        {
            get
            {
                return _rootView;
            }
            set
            {
                _rootView = value;
                // The handler is attached on every assignment, and the value must be a
                // FeeVoucherView, since the cast property returns null for any other view type.
                FeeVoucherView.UploadTapped += FeeVoucherViewModel_UploadTapped;
            }
        }
        private FeeVoucherView FeeVoucherView => RootView as FeeVoucherView;

        private async void FeeVoucherViewModel_UploadTapped(object sender, EventArgs e)
        {
            // The sender carries the accountant, parent and grade ids in tuple order Item1 to
            // Item3.
            FeeVoucherDetailViewModel.AccountantId = (sender as Tuple<int,int,int>).Item1;
            FeeVoucherDetailViewModel.ParentId = (sender as Tuple<int, int, int>).Item2;
            FeeVoucherDetailViewModel.GradeId = (sender as Tuple<int, int, int>).Item3;
            var result = await UpdateRemoteModel();
            if (result == true)
            {
                await Shell.Current.Navigation.PopAsync();
            }
            // The host page is unfrozen whether or not the update succeeded.
            UnFreezeHostPage();
        }

        public override View RootViewReadOnly {get;set;}

        public override object Model {get;set;}
        public override string ModelPK {get;set;}
        public override string? JWT {get;set;}
        public override async Task<bool> DeleteRemoteModel()
        {
            // Returns true once the delete call has been awaited; no result from it is examined
            // here.
            ModelPK = FeeVoucherDetailViewModel.ModelId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            await DeleteModelFromServer(DisplayHelper);
            return true;
        }

        public override async Task<object> UpdateLocalModel()
        {

            RootView.BindingContext = FeeVoucherDetailViewModel;
            // The read-only view is bound only when ModelId is nonzero; for a zero id
            // RootViewReadOnly is left untouched.
            if (FeeVoucherDetailViewModel.ModelId != 0)
            {
                RootViewReadOnly.BindingContext = FeeVoucherDetailViewModel;
            }
            return FeeVoucherDetailViewModel;
            
        }

        public override async Task<bool> UpdateRemoteModel()
        {
            // The flag is set on the detail DTO itself, and that same object is the payload sent
            // below, so the flag travels with the update.
            FeeVoucherDetailViewModel.FreezeDueDateAutoAdjustment = true;
            Model = FeeVoucherDetailViewModel;
            ModelPK = FeeVoucherDetailViewModel.ModelId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            return await UpdateServerWithModelInfo(FeeVoucherDetailViewModel);
        }
    }
}
