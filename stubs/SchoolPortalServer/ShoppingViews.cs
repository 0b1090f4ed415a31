// Stand-in for the school portal web API (not the real server): the order view the shopping jobs
// read, worked out from the order the app posted (Orders/AddOrder stores the Order model).
//   GET  Orders/GetOrderDetail/{id} -> the stored Order as OrderDetailDTO: the model's Status is the
//        DTO's OrderStatus and its PurchasableItemsBundle the DTO's PurchasedItemBundles (the real
//        server maps the model to its DTO); 404 when there is no such order.

using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>The shopping views; null for any other route.</summary>
    private Reply? ShoppingReply(string method, Route route)
    {
        if (method != "GET" || !route.Is("Orders", "GetOrderDetail") || route.Ids.Count == 0) return null;
        if (!state.Collection("Orders").TryGetValue(route.Ids[0], out var order)) return Plain(404, "No such record on the stand-in.");
        var detail = WithReferences(Answer(order), 3);
        detail["OrderStatus"] = Json.Property(order, "Status")?.DeepClone();
        detail["PurchasedItemBundles"] = Json.Property(order, "PurchasableItemsBundle")?.DeepClone();
        return Ok(detail);
    }
}
