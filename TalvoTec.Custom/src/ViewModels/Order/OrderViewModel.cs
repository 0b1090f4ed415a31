/*
 * Edits or shows one order's details through OrderView pages. Setting RootView subscribes to the
 * view's UploadTapped event. On a tap, a new order is stamped with the current time and
 * UpdateRemoteModel is called, and the page is popped only if that returns true. UpdateLocalModel
 * binds the views to OrderDetailViewModel, and DeleteRemoteModel deletes it on the server.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Order;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Newtonsoft.Json;
using TalvoTec.Custom.Pages.SubViews.Orders;

namespace TalvoTec.Custom.ViewModels.Order
{
    public class OrderViewModel : ModelViewViewModel
    {              
        public OrderDetailDTO OrderDetailViewModel { get; set; }
        /// <summary>
        /// Yields null whenever Model is not an OrderPostDTO.
        /// </summary>
        public  OrderPostDTO OrderItemDetailPostDTO { get => Model as OrderPostDTO; }

        private View _rootView;
        private OrderView OrderView => RootView as OrderView;
        /// <summary>
        /// The value must be an OrderView, otherwise the cast yields null and the subscription
        /// throws. Each assignment adds another handler, so setting the same view twice makes one
        /// tap run the upload twice.
        /// </summary>
        public override View RootView
        {
            set
            {
                _rootView = value;
                OrderView.UploadTapped += OrderViewModel_UploadTapped;
            }
            get => _rootView;
        }
        private async void OrderViewModel_UploadTapped(object? sender, EventArgs e)
        {
            // Only a new order gets the current time; an existing order keeps its stored DateTime.
            if (OrderDetailViewModel.IsNewModel)
            {
                OrderDetailViewModel.DateTime = DateTime.Now;
            }

            if (await this.UpdateRemoteModel())
            {
                await Shell.Current.Navigation.PopAsync();
            }
        }

        public override View RootViewReadOnly { get; set; }
        public override object Model { get; set; }        

        public override string ModelPK { get; set; }
        public override string JWT { get; set; }

        public override string EndPointGet { get; set; } = "Orders/GetExistingOrders/";
        public override string EndPointPost { get; set; } = "Orders/PostNewOrder/";
        public override string EndPointPut { get; set; } = "Orders/UpdateOrder/";
        public override string EndPointDelete { get; set; } = "Orders/DeleteOrder/";

        public override async Task<bool> DeleteRemoteModel()
        {
            // ModelPK and JWT are filled from the current order and the signed-in account before
            // the base delete call. The method returns true whatever that call does.
            ModelPK = OrderDetailViewModel.ModelId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

            //delete model from server
            await base.DeleteModelFromServer(DisplayHelper);

            return true;
        }

        public override async Task<object> UpdateLocalModel()
        {
            // Nothing here is awaited, so the method completes synchronously. The editable view is
            // always bound; the read-only view is bound only for a saved order, whose ModelId is
            // not zero.
            RootView.BindingContext=OrderDetailViewModel;
            
            if (OrderDetailViewModel.ModelId != 0)
            {
                RootViewReadOnly.BindingContext= OrderDetailViewModel;
            }
            return OrderDetailViewModel;
        }

        public override async Task<bool> UpdateRemoteModel()
        {
            bool isCompleted = false;

            return isCompleted;
        }
    }
}
