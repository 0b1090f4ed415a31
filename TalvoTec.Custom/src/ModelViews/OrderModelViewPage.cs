using Newtonsoft.Json;

using ModelsSharedProject.DataModels.Custom.Abstract;

using CustomModelViewPage = TalvoTec.Custom.ModelViews.ModelViewPage;
using CustomViewModel = TalvoTec.Custom.ViewModels.ModelViewViewModel;

using TalvoTec.Custom.Pages.SubViews.Orders;
using TalvoTec.Custom.ViewModels.Order;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Order;
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject;

namespace TalvoTec.Custom.ModelViews
{
    /// <summary>
    /// Detail page for an order; it is always shown read-only, with no save and no crud panel.
    /// </summary>
    public class OrderModelViewPage : CustomModelViewPage
    {
        private bool IsStaffOnly;

        public override CustomViewModel MVVM { get; set; }

        public OrderModelViewPage(OrderDetailDTO OrderDetailViewModel)
        {
            // The order is kept as JSON so each Reset rebuilds a fresh copy, dropping any edits
            // made to the last one.
            OriginalViewModel = JsonConvert.SerializeObject
                (OrderDetailViewModel, AppConfig.JsonSerializerSettings);

            IsStaffOnly = StaticReferences.IsCurrentRoleAStaffRole;

            // Reset runs from the constructor, so OriginalViewModel must already be set here.
            Reset();
        }

        #region Initializers and page setup

        #region Start Actions

        /// <summary>
        /// Reset the page by calling initializing methods
        /// each with their own unique group of tasks 
        /// </summary>
        protected override void Reset()
        {
            //initialize order view model from the original copy
            OrderDetailDTO _OrderDetailViewModel
                //Get off the heap
                = JsonConvert.DeserializeObject<OrderDetailDTO>
                //Assign from copy on heap
                (OriginalViewModel, AppConfig.JsonSerializerSettings);

            //create order view and view model
            Title = "Order Details";

            // ModelPK is the order's ModelId as text; the helper methods parse it back to an int.
            MVVM = new OrderViewModel
            {
                ModelPK = _OrderDetailViewModel.ModelId.ToString(),
                JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
                DisplayHelper = this,

                HostModelViewPage = this,
                OrderDetailViewModel = _OrderDetailViewModel,
                RootView = new OrderView(_OrderDetailViewModel),
                RootViewReadOnly = new OrderViewReadOnly(_OrderDetailViewModel).RootGrid,
            };

            //register events and customizations and bind view model
            RegisterRootViewEvents(_OrderDetailViewModel);

            //disable data entry
            HideSaveButton = true;
            // Entry stays disabled and the crud panel hidden, so orders cannot be edited or
            // deleted from this page.
            MVVM.RootView.IsEnabled = false;
            mainCrudPanel.IsVisible = false;
        }
        #endregion
        #endregion
    }
}
