/*
 * Names an order by id and the status text to give it.
 */
namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Order
{
    public class OrderStatusUpdateDto
    {
        public int OrderId { get; set; }
        public string Status { get; set; }
    }
}
