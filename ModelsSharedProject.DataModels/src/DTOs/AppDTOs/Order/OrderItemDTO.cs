/*
 * Lists one order with a status that starts as OrderStatus.Queued, and day, abbreviated month and
 * four-digit year strings read from DateTime on each access.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.eCommerce;
using System;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Order
{
    public class OrderItemDTO : ListItemDTO
    {
        public DateTime DateTime { get; set; }
        public string Day { get => DateTime.ToString("dd"); }
        public string Month { get => DateTime.ToString("MMM"); }
        public string Year { get => DateTime.ToString("yyyy"); }
        public string Status { get; set; } = OrderStatus.Queued;
    }
}
