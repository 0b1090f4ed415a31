/*
 * One portion of a fee payment transaction applied to a voucher, recording the amount paid, a
 * sub-transaction type and a volume type. ToString turns it into a single newline-terminated
 * message in rupees. The wording depends on SubTransactionType, and the names and time are pulled
 * from the parent FeePaymentTransaction. If the parent is null, the names and the date come out
 * empty rather than the call failing.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee
{
    public class FeePaymentSubTransactionInfo : DataBaseModel
    {
        /// <summary>
        /// Printed only in the message for AutomaticFeeVoucherPaymentDuringVoucherEdit.
        /// </summary>
        public string? AutoAdjustVoucherNumber { get; set; }
        public PaymentSubTransactionTypes? SubTransactionType { get; set; }
        public PaymentSubTransactionVolumeTypes? SubTransactionVolumeType { get; set; }

        public int? FeeVoucherId { get; set; }
        public virtual FeeVoucher? FeeVoucher { get; set; }

        public int? PreEditFeeVoucherId { get; set; }
        public virtual PreEditFeeVoucher? PreEditFeeVoucher { get; set; }

        public int? FeePaymentTransactionId { get; set; }
        public virtual FeePaymentTransaction? FeePaymentTransaction { get; set; }

        public double? AmountPaid { get; set; }

        public override string ToString()
        {
            // Refunds get the refund wording; every other value, including null, goes to
            // PaymentConfirmationMessage.
            if (SubTransactionType == PaymentSubTransactionTypes.Refunds)
            {
                return RefundMessage(AmountPaid);
            }
            else
            {
                return PaymentConfirmationMessage(AmountPaid);
            }
        }

        private string RefundMessage(double? amount)
        {
            // The roles are reversed from a payment: RecipientName is the party that refunded and
            // DepositorName the one that received. A null amount prints as nothing after "Rs.",
            // and the time uses a 12-hour clock with AM/PM.
            return "Amount of Rs." + amount.ToString() + " was refunded by " + FeePaymentTransaction?.RecipientName + " on " + FeePaymentTransaction?.TransactionDateTime.ToString("dd MMM yyyy hh:mm tt") + " and was received by " + FeePaymentTransaction?.DepositorName + "\n";
        }

        private string PaymentConfirmationMessage(double? amount)
        {
            if (SubTransactionType == PaymentSubTransactionTypes.AutomaticFeeVoucherPayment)
            {
                // Automatic collection against credit names only the recipient, since no depositor
                // takes part.
                return "Amount of Rs." + amount.ToString() + " was automatically collected against student credit by " + FeePaymentTransaction?.RecipientName + " on " + FeePaymentTransaction?.TransactionDateTime.ToString("dd MMM yyyy hh:mm tt") + "\n";
            }
            else if (SubTransactionType == PaymentSubTransactionTypes.AutomaticFeeVoucherPaymentDuringVoucherEdit)
            {
                return "Amount of Rs." + amount.ToString() + " was automatically collected during editing of a paid student voucher : " + AutoAdjustVoucherNumber + " by " + FeePaymentTransaction?.RecipientName + " on " + FeePaymentTransaction?.TransactionDateTime.ToString("dd MMM yyyy hh:mm tt") + "\n";
            }
            else
            {
                // The default wording for every other type: the depositor submitted the money and
                // the recipient received it.
                return "Amount of Rs." + amount.ToString() + " was submitted by " + FeePaymentTransaction?.DepositorName + " on " + FeePaymentTransaction?.TransactionDateTime.ToString("dd MMM yyyy hh:mm tt") + " and was received by " + FeePaymentTransaction?.RecipientName + "\n";
            }
        }
    }
}
