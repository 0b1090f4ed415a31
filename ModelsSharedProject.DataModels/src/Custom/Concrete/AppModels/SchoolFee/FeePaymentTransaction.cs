/*
 * A single fee payment event. It records its time, the student fee status it belongs to, optional
 * accountant, auditor and parent links, and free-text recipient and depositor names. Its
 * sub-transactions each carry an amount and a voucher link, and they read these names and this
 * time back when building their messages.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee
{
    public class FeePaymentTransaction : DataBaseModel
    {
        /// <summary>
        /// Formatted into each FeePaymentSubTransactionInfo message as "dd MMM yyyy hh:mm tt".
        /// </summary>
        public DateTime TransactionDateTime { get; set; }

        /// <summary>
        /// Head
        /// </summary>
        public int? StudentFeeStatusId { get; set; }
        public virtual StudentFeeStatus? StudentFeeStatus { get; set; }

        public int? AccountantId { get; set; }
        public virtual Accountant? Accountant { get; set; }

        public int? AuditorId { get; set; }
        public virtual Auditor? Auditor { get; set; }

        public string RecipientName { get; set; }   // default student, but can be changed

        public int? ParentId { get; set; }
        public virtual Parent? Parent { get; set; }

        /// <summary>
        /// FeePaymentSubTransactionInfo swaps the roles of this name and RecipientName in its
        /// refund wording.
        /// </summary>
        public string DepositorName { get; set; } // default parent username, but can be changed
        /// <summary>
        /// One to Many
        /// </summary>
        public virtual ICollection<FeePaymentSubTransactionInfo>? FeePaymentSubTransactionInfos { get; set; }
    }
}
