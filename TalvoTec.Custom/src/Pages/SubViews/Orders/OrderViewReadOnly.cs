using TalvoTec.Custom.Pages.eCommerce;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Order;
using TalvoTec.Custom.ViewModels.Order;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using ModelsSharedProject.DataModels.Custom.Concrete.eCommerce;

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

        // The checkout layout binds cart lines, so each ordered item and bundle is shown as one.
        eCommerceObjectViewModel Line(PurchasedItem p) => new() { Id = p.ItemIdInNativeTable, Title = p.Title, ImageUrl = p.ImageUrl, UnitPrice = p.UnitPrice, SelectedQty = p.Quantity, PurchasableItemType = p.PurchasableItemType };
        mainListView.ItemsSource = (order.PurchasedItems ?? new()).Select(Line).Concat((order.PurchasedItemBundles ?? new()).Select(b => new eCommerceObjectBundleViewModel
        {
            Title = b.Title, ImageUrl = b.ImageUrl, UnitPrice = b.Total ?? 0, IsQtyOptionVisible = false,
            eCommerceObjectCollection = new(b.PurchasedItems?.Select(Line).Select(l => { l.IsQtyOptionVisible = false; return l; }) ?? []),
        })).ToList();
        SummaryLabel.Text = order.DeliveryInformation;
        StatusLabel.Text = order.OrderStatus;
        StatusLabel.TextColor = OrderItemViewModel.OrderStatusToColor(order.OrderStatus);
        mainCalendarView.DateTime = order.DateTime;
        (mainCalendarView.Day, mainCalendarView.Month) = (order.DateTime.ToString("dd"), order.DateTime.ToString("MMM"));
        TotalsLabel.Text = "Rs " + ((order.PurchasedItems?.Sum(p => p.LineTotal) ?? 0) + (order.PurchasedItemBundles?.Sum(b => b.Total ?? 0) ?? 0)).ToString();
        PlaceOrderButton.IsVisible = false;
    }
}
