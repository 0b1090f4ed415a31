using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{

    /// <summary>
    /// Payment state of a fee voucher; PartiallyPaid covers any amount between none and the full
    /// sum.
    /// </summary>
    public enum FeeVoucherStatus
	{
		[Display(Name = "Unpaid")]
		Unpaid,
		Paid,
		[Display(Name = "Partially Paid")]
		PartiallyPaid,

		// Name the callers use for the member above.
		Pending = Unpaid
	}
}
