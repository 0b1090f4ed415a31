/*
 * Display model for one payment. Title, Amount, AmountAfterDueDate, DueDate and Status call
 * OnPropertyChanged on each assignment, while GroupTitle, GroupId, PaymentId and PaymentProvider
 * are plain auto-properties, so changes to them are not reported through OnPropertyChanged.
 */
using ModelsSharedProject.DataModels.ViewModels;

namespace ModelsSharedProject.DataModels.DTOs.Payments
{
    public class PaymentSummaryDto : BaseInfoViewModel
    {
        private string title;
        /// <summary>
        /// Nullable, so a payment can be shown with no amount, or no after-due-date amount, instead
        /// of a zero.
        /// </summary>
        private double? amount;
        private double? amountAfterDueDate;
        /// <summary>
        /// Kept as a raw string; no date parsing or formatting happens here.
        /// </summary>
        private string dueDate;
        private string status;

        public string GroupTitle { get; set; }
        public string GroupId { get; set; }

        public string Title
        {
            get => title;
            set
            {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public double? Amount
        {
            get => amount;
            set
            {
                amount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }

        public double? AmountAfterDueDate
        {
            get => amountAfterDueDate;
            set
            {
                amountAfterDueDate = value;
                OnPropertyChanged(nameof(AmountAfterDueDate));
            }
        }

        public string DueDate
        {
            get => dueDate;
            set
            {
                dueDate = value;
                OnPropertyChanged(nameof(DueDate));
            }
        }

        public string Status
        {
            get => status;
            set
            {
                status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        public string PaymentId { get; set; }
        public string PaymentProvider { get; set; }
    }
}
