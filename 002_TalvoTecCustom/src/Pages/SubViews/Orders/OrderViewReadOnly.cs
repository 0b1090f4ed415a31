using TalvoTec.Custom.Pages.eCommerce;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Order;
using TalvoTec.Custom.ViewModels.Order;

namespace TalvoTec.Custom.Pages.SubViews.Orders;

/// <summary>
/// A placed order shown with the checkout layout: its items, date, status and delivery
/// information, with no ordering.
/// </summary>
public class OrderViewReadOnly : CheckoutPage
{
    public OrderViewReadOnly(OrderDetailDTO order)
    {
        BindingContext = order;

        mainListView.ItemsSource = ((IEnumerable<object>)order.PurchasedItems ?? Array.Empty<object>())
            .Concat(order.PurchasedItemBundles ?? new()).ToList();
        SummaryLabel.Text = order.DeliveryInformation;
        StatusLabel.Text = order.OrderStatus;
        StatusLabel.TextColor = OrderItemViewModel.OrderStatusToColor(order.OrderStatus);
        mainCalendarView.DateTime = order.DateTime;
        TotalsLabel.Text = "Rs " + ((order.PurchasedItems?.Sum(p => p.LineTotal) ?? 0) + (order.PurchasedItemBundles?.Sum(b => b.Total ?? 0) ?? 0)).ToString();
        PlaceOrderButton.IsVisible = false;
    }
}
