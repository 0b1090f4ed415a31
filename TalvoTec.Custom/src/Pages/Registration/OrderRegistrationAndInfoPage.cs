/*
 * Shows the user's order history and opens an OrderModelViewPage for a selected order by fetching
 * its OrderDetailDTO with the main account's JWT token. The constructor disables creation.
 * GetNewModelViewPage fetches Orders/GetNewOrderForm and wraps the result the same way. Both
 * methods return null when the response carries no object.
 */
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Order;

namespace TalvoTec.Custom.Pages.Registration
{
    public class OrderRegistrationAndInfoPage : ModelViewHostPage
    {
        public OrderRegistrationAndInfoPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
        {
            Title = "Order History";
            mainTitleLabel.Text = "Your Orders";
            mainCustomListView.ListTitle = "";
            mainAddModelLabel.Text = "New Order";
            mainCustomListView.SelectionMode = Microsoft.Maui.Controls.SelectionMode.Single;
            mainCustomListView.DataTemplate = "OrderDataTemplate";
            // Creation is switched off for every role, whereas the leave and fee voucher pages do
            // this only for staff.
            DisableModelCreationAbility();
        }
        

        protected override async Task<ModelViewPage> GetSelectedModelViewPage(object model)
        {
            OrderItemDTO orderItemDTO = model as OrderItemDTO;
            // The order id is appended to the route with no role segment, e.g. order 9 gives
            // Orders/GetOrderDetail/9.
            var response = await TalvoTec.Custom.AccountTemplates.StaticReferences.HttpCommsObject.GetEntity<OrderDetailDTO>("Orders/GetOrderDetail/" + orderItemDTO.ModelId, TalvoTec.Custom.AccountTemplates.StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {
                return new OrderModelViewPage(response.Object);
            }
            return null;
        }

        protected override async Task<ModelViewPage> GetNewModelViewPage()
        {
            var response = await TalvoTec.Custom.AccountTemplates.StaticReferences.HttpCommsObject.GetEntity<OrderDetailDTO>("Orders/GetNewOrderForm", TalvoTec.Custom.AccountTemplates.StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {
                return new OrderModelViewPage(response.Object);
            }
            return null;
        }
    }
}
