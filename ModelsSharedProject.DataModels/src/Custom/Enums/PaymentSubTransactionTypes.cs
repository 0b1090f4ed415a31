/*
 * Two enums: sub-transaction kinds, FeeVoucherPayment = 0 to
 * AutomaticFeeVoucherPaymentDuringVoucherEdit = 4, and volume kinds Full, Partial and
 * NotApplicable.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
	public enum PaymentSubTransactionTypes
	{
		FeeVoucherPayment,

        AutomaticFeeVoucherPayment,

        InitialArrears,

        Refunds,

        AutomaticFeeVoucherPaymentDuringVoucherEdit

        
    }

    public enum PaymentSubTransactionVolumeTypes
    { 
        Full,
        Partial,
        /// <summary>
        /// NotApplicable = 2 displays as "N/A".
        /// </summary>
        [Display(Name = "N/A")]
        NotApplicable
    }
}
