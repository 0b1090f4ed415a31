/*
 * A titled bundle of purchased items that belongs to one order. Its setters raise change
 * notifications, and its total is computed from its items on every read.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace ModelsSharedProject.DataModels.Custom.Concrete.eCommerce
{
    public class PurchasedItemsBundle : DataBaseModel
    {
        private string _ImageUrl;
        public string ImageUrl
        {
            get => _ImageUrl;
            set
            {
                _ImageUrl = value;
                OnPropertyChanged(nameof(ImageUrl));
            }
        }

        private string _Title;
        public string Title
        {
            get => _Title;
            set
            {
                _Title = value;
                OnPropertyChanged(nameof(Title));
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

        /// <summary>
        /// Sums each item's stored LineTotal. It is null when the collection is null and 0 when it
        /// is empty; items of 1.5 and 3 give 4.5.
        /// </summary>
        public double? Total => PurchasedItems?.Sum(l => (double)l.LineTotal);

        /// <summary>
        /// Not nullable, so every bundle needs an order id, unlike PurchasedItem, whose OrderId is
        /// optional.
        /// </summary>
        public int OrderId { get; set; }
        private Order order;
        public Order Order
        {
            get => order;
            set
            {
                order = value;
                OnPropertyChanged(nameof(Order));
            }
        }
    }
}
