namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Pending change on a voucher; NA marks that there is none.
    /// </summary>
    public enum FeeVoucherPendingRequestType
    {
        Creation,
        Deletion,
        NA,

        // Name the callers use for the member above.
        Generation = Creation
    }
}
