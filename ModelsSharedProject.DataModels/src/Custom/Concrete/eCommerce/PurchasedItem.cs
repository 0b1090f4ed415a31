/*
 * Represents one purchased line with an image, title, quantity, unit price and line total,
 * optionally tied to an order and to a bundle through nullable ids. Each property backed by a
 * field raises OnPropertyChanged after storing its value. The ids, ItemIdInNativeTable and
 * PurchasableItemType are plain auto-properties that raise nothing.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete.eCommerce
{
    public class PurchasedItem : DataBaseModel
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

        private int quantity;
        public int Quantity
        {
            get => quantity;
            set
            {
                quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }
        public int ItemIdInNativeTable { get; set; }

        private double unitPrice = 0;
        public double UnitPrice
        {
            get => unitPrice;
            set
            {
                unitPrice = value;
                OnPropertyChanged(nameof(UnitPrice));
            }
        }

        private double lineTotal = 0;
        /// <summary>
        /// LineTotal is stored rather than computed from Quantity and UnitPrice, so it must be set
        /// explicitly; Order.Total and PurchasedItemsBundle.Total read it. For example, 3 at 2.5
        /// needs LineTotal set to 7.5.
        /// </summary>
        public double LineTotal
        {
            get => lineTotal;
            set
            {
                lineTotal = value;
                OnPropertyChanged(nameof(LineTotal));
            }
        }


        public PurchasableItemType PurchasableItemType { get; set; }
        /// <summary>
        /// Nullable, so an item may have no order; PurchasableItemsBundleId below is nullable too.
        /// </summary>
        public int? OrderId { get; set; }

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


        public int? PurchasableItemsBundleId { get; set; }

        private PurchasedItemsBundle purchasableItemsBundle;
        public PurchasedItemsBundle PurchasableItemsBundle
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
