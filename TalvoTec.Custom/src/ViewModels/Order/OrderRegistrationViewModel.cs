/*
 * Fetches orders and refreshes the host's collection with animatable rows, newest first. The
 * request path is "Orders/" followed by OrderEndPoint and EndPointArgument, so the defaults give
 * Orders/GetExistingOrders and subclasses change both in their constructors. A response with a
 * null object returns false and leaves the collection unchanged.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Order;

namespace TalvoTec.Custom.ViewModels.Order
{
    public class OrderRegistrationViewModel : ModelViewHostViewModel
    {
        private int _historyRequired= ModelsSharedProject.AppConfig.FetchHistoryInDays;        
        protected string OrderEndPoint { get; set; } = "GetExistingOrders";
        protected string EndPointArgument { get; set; } = "";

        public OrderRegistrationViewModel() { }
        protected override async Task<bool> GetCollectionDataFromServer()
        {
            var response = await StaticReferences.HttpCommsObject.GetEntity<List<OrderItemDTO>>($"Orders/{OrderEndPoint}{EndPointArgument}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            if (response.Object != null)
            {
                // Sorting ascending and then reversing gives the latest DateTime first.
                var list = response.Object.OrderBy(x => x.DateTime).Reverse();

                var OrderItemViewModels = list.Select(la =>
                {
                    // Each item is wrapped so its row has a status colour and an Animate command;
                    // IsAnimatableModel marks the row for that.
                    OrderItemViewModel orderItemViewModel = new OrderItemViewModel(la);

                    var listItem = new ListInfoAppViewModel
                    {
                        Model = orderItemViewModel,
                        ModelId = orderItemViewModel.ModelId,                        
                        IsAnimatableModel = true
                    };
                    return listItem;
                }).ToList();

                ModelsSharedProject.DataModels.Custom.Helpers.AppHelper.RefreshCollection(ModelsCollection, OrderItemViewModels);

                return await base.GetCollectionDataFromServer();
            }

            return false;
        }
    }
}
