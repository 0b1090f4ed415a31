/*
 * Carries one order's name, delivery information, status text, timestamp, purchased items and item
 * bundles, on top of the fields UploadsContainingDTO holds.
 */
using ModelsSharedProject.DataModels.Custom;
using ModelsSharedProject.DataModels.Custom.Concrete.eCommerce;
using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Order
{
    public class OrderDetailDTO : UploadsContainingDTO
    {
        public int ModelId { get; set; }
        public string Name { get; set; }
        public string DeliveryInformation { get; set; }
        public string OrderStatus { get; set; }
        public bool IsNewModel { get; set; }
        public DateTime DateTime { get; set; }
        public List<PurchasedItem> PurchasedItems { get; set; }
        public List<PurchasedItemsBundle> PurchasedItemBundles { get; set; }
    }
}
