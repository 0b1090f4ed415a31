/*
 * Kinds of purchasable item, Book = 0 through WorkBook = 4.
 */
namespace ModelsSharedProject.DataModels.Custom.Concrete.eCommerce
{
    public enum PurchasableItemType
    {
        Book,
        Bags,
        StationaryItem,
        Uniform,
        WorkBook
    }
}
