/*
 * Reuses the base order list loading, which joins endpoint and argument into the path, so this
 * subclass requests Orders/GetAllOrders/-1.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Order;

namespace TalvoTec.Custom.ViewModels.Order
{
    public class OnlineStoreManagerOrderRegistrationViewModel : OrderRegistrationViewModel
    {
        public OnlineStoreManagerOrderRegistrationViewModel()
        {
            OrderEndPoint = "GetAllOrders";
            EndPointArgument = $"/{-1}";
        }

    }
}
