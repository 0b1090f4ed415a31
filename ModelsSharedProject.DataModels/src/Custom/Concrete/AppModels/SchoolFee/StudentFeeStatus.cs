/*
 * Keeps a student's running fee balance. Receivables and receipts are summed over the student's
 * vouchers whose ExistenceStatus is Active, and AmountReceivable combines them with the starting
 * arrears and the net credit.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Results;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee
{
    public class StudentFeeStatus : DataBaseModel
    {
		public int? StudentId { get; set; }
		public virtual Student? Student { get; set; }

		double? _NetRefund;
		public double? NetRefund 
		{
			get => _NetRefund;
			set
			{
				// Only the change from the previous refund is taken off NetCredit, so going from 0
				// to 300 cuts a credit of 500 to 200. A value of zero or less is stored without
				// touching NetCredit.
				double? NewNetRefund = value - (NetRefund ?? 0);
				if(value > 0)
					NetCredit -= NewNetRefund;
				_NetRefund = value;
			}
		}

		public double? InitialArrears { get; set; } = 0;
		/// <summary>
		/// Null when FeeVouchers is null; vouchers with a null Receivable add nothing to the sum.
		/// </summary>
		public double? TotalAmountReceivable => ActiveFeeVouchers?.Where(f => f.PaymentStatus == FeeVoucherStatus.Unpaid || f.PaymentStatus == FeeVoucherStatus.PartiallyPaid)
																 .Select(f => f.Receivable)
																 .Sum();

		public double? TotalAmountReceived => ActiveFeeVouchers?.Where(f => f.PaymentStatus == FeeVoucherStatus.Paid || f.PaymentStatus == FeeVoucherStatus.PartiallyPaid)
																.Select(f => f.TotalAmountReceived)
																.Sum();
		
		/// <summary>
		/// Null if any of the three parts is null; for example, arrears 100 plus receivable 1000
		/// minus credit 200 gives 900.
		/// </summary>
		public double? AmountReceivable => InitialArrears + TotalAmountReceivable - NetCredit;

		public double? NetCredit { get; set; } = 0;

		public virtual ICollection<FeePaymentTransaction>? FeePaymentTransactions { get; set; }
		public virtual ICollection<FeeVoucher>? FeeVouchers { get; set; }

		private IQueryable<FeeVoucher>? ActiveFeeVouchers => FeeVouchers?
			.Where(f => f.ExistenceStatus == FeeVoucherExistenceStatus.Active)
			.AsQueryable();
    }
}
