/*
 * How a payment was collected: Manual = 0, or during voucher creation or editing.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum PaymentCollectionTypes
    {
        Manual,
        DuringVoucherCreation,
        DuringVoucherEditing
    }
}
