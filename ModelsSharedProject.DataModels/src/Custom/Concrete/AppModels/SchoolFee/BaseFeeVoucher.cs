/*
 * Base for a fee voucher. It works out what is owed from the due amount, extra charges, payments
 * so far and a late penalty, and moves PaymentStatus between Unpaid, PartiallyPaid and Paid as
 * payments come in. Assigning AmountReceived adds to the stored TotalAmountReceived and
 * recalculates the status. That status feeds back into the Receivable figures, because a Paid
 * voucher reports zero receivable.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using System.ComponentModel.DataAnnotations.Schema;


namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee
{
    public abstract class BaseFeeVoucher : DataBaseModel
    {
        public DateTime VoucherDate { get; set; }
        public DateTime DueDate { get; set; }
        public string? VoucherNumber { get; set; }
        public double? AmountDue { get; set; }
        /// <summary>
        /// Null charge amounts count as zero, so AmountDue 1000 with charges of 200 and null gives
        /// 1200. A null AmountDue gives null.
        /// </summary>
        public double? AmountDuePlusCharges => AmountDue + (AdditionalFeeCharges?.Sum(x => x.Amount ?? 0) ?? 0);

        // Cannot be stored
        [NotMapped]
        public double? AmountReceived
        {
            get => _AmountReceived;
            // Each non-null assignment adds to TotalAmountReceived instead of replacing it, so
            // assigning 500 twice records 1000. Assigning null only clears the shown value.
            set
            {
                _AmountReceived = value;
                if(value != null)
                {
                    TotalAmountReceived += value;
                    UpdateFeeStatus();
                }
                OnPropertyChanged(nameof(AmountReceived));
            }
        }
        double? _AmountReceived;

        void UpdateFeeStatus()
        {
            // A null Receivable fails this comparison and falls through to the later checks.
            if(Receivable <= 0)
                PaymentStatus = FeeVoucherStatus.Paid;
            else if (TotalAmountReceived > 0)
                PaymentStatus = FeeVoucherStatus.PartiallyPaid;
            else
                PaymentStatus = FeeVoucherStatus.Unpaid;
        }
      
        public bool IsFeeOverDue
        {
            get
            {
                DateTime CurrentDate = AppHelper.GetPakistanDateTime();
                // Compares dates only, so a voucher is not overdue on its due date and becomes
                // overdue the next day.
                if (CurrentDate.Date > DueDate.Date)
                    return true;
                else
                    return false;
            }
        }

        public double? LatePenaltyCharge
        {
            get
            {
                // In percentage mode the penalty is charged on the amount still outstanding: 1200
                // due, 200 received and LatePenalty 5 give 50.
                if (IsLatePenaltyAPercentage)
                    return (AmountDuePlusCharges - TotalAmountReceived) * (LatePenalty / 100.0);

                return LatePenalty;
            }
        }
        public double? Receivable
        {
            get
            {
                if (IsFeeOverDue)
                    return ReceivableAfterDueDate;
                else
                    return ReceivableBeforeDueDate;
            }
        }
        public double? ReceivableBeforeDueDate
        {
            get
            {
                if (PaymentStatus == FeeVoucherStatus.Paid)
                    return 0;

                return AmountDuePlusCharges - TotalAmountReceived;
            }
        }
        public double? ReceivableAfterDueDate
        {
            get
            {
                if(PaymentStatus == FeeVoucherStatus.Paid)
                    return 0;

                // With the figures above, 1200 + 50 - 200 gives 1050.
                return AmountDuePlusCharges + LatePenaltyCharge - TotalAmountReceived;
            }
        }
        public double? TotalAmountReceived { get; set; } = 0;

        double _LatePenalty;
        public double LatePenalty
        {
            get => _LatePenalty;
            set
            {
                _LatePenalty = value;
                OnPropertyChanged(nameof(LatePenalty));
            }
        }
        public bool IsLatePenaltyAPercentage { get; set; }
        public string? AccountantComments {get; set; }
        
        public FeeVoucherStatus PaymentStatus { get; set; }
        public FeeVoucherExistenceStatus ExistenceStatus { get; set; }

        // Navigation props
        public virtual ICollection<Upload>? Uploads { get; set; }
        public virtual ICollection<FeePaymentSubTransactionInfo>? FeePaymentSubTransactionInfos { get; set; }
        public virtual ICollection<AdditionalFeeCharge>? AdditionalFeeCharges { get; set; }
    }
}
