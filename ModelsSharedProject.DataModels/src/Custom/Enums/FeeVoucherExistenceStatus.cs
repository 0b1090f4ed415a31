/*
 * Voucher existence states; Active = 0 is the enum's default value.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum FeeVoucherExistenceStatus
    {
        Active,
        ManuallyDeleted,
        AutoDeletedUponReplacement
    }
}
