/*
 * Models a shop order whose status is one of the strings held in OrderStatus and whose items come
 * either loose or in bundles. Most settable properties store the value and then raise
 * OnPropertyChanged from the base model, so listeners hear of each change. Total is computed from
 * the items on every read rather than stored.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace ModelsSharedProject.DataModels.Custom.Concrete.eCommerce
{
    public static class OrderStatus
    {
        /// <summary>
        /// Builds a new array from the current property values on every call, in the order listed.
        /// Because these are settable statics, reassigning one changes both this list and any later
        /// comparison with it.
        /// </summary>
        public static string[] GetStatusOptions()
        {
            return [Queued, Processing, Procured, PendingPayment, Blocked, Cancelled, InTransit, Complete];
        }
        public static string Queued { get; set; } = "Queued";
        public static string Processing { get; set; } = "Processing";
        public static string Procured { get; set; } = "Procured";
        public static string PendingPayment { get; set; } = "Pending Payment";
        public static string Blocked { get; set; } = "Blocked";
        public static string Cancelled { get; set; } = "Cancelled";
        public static string InTransit { get; set; } = "In Transit";
        public static string Complete { get; set; } = "Complete";
    }

    public class Order : DataBaseModel
    {
        private User User;
        [Required]
        public int UserId { get; set; }

        private DateTime datetime;
        public DateTime DateTime
        {
            get => datetime;
            set
            {
                datetime = value;
                OnPropertyChanged(nameof(DateTime));
            }
        }

        /// <summary>
        /// A new order starts as Queued.
        /// </summary>
        private string status = OrderStatus.Queued;
        public string Status
        {
            get => status;
            set
            {
                status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        /// <summary>
        /// Sums LineTotal over PurchasedItems only, so bundle items count only if they also appear
        /// in that collection. Returns null when the collection is null and 0 when it is empty. For
        /// example, line totals 2.5 and 4 give 6.5.
        /// </summary>
        public double? Total => PurchasedItems?.Sum(l => (double)l.LineTotal);

        private string _DeliveryInformation;
        public string DeliveryInformation
        {
            get => _DeliveryInformation;
            set
            {
                _DeliveryInformation = value;
                OnPropertyChanged(nameof(DeliveryInformation));
            }
        }

        private ICollection<PurchasedItem> purchasableItems;
        public ICollection<PurchasedItem> PurchasedItems
        {
            get => purchasableItems;
            set
            {
                purchasableItems = value;
                OnPropertyChanged(nameof(PurchasedItems));
            }
        }


        private ICollection<PurchasedItemsBundle> purchasableItemsBundle;
        public ICollection<PurchasedItemsBundle> PurchasableItemsBundle
        {
            get => purchasableItemsBundle;
            set
            {
                purchasableItemsBundle = value;
                OnPropertyChanged(nameof(PurchasableItemsBundle));
            }
        }
    }
}
