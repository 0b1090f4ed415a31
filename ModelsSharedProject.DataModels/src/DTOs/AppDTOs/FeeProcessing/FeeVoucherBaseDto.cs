using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee;
using System;
using System.Collections.ObjectModel;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing
{
    /// <summary>
    /// The fields every fee voucher DTO shares: dates, late penalty, additional charges and
    /// uploads.
    /// </summary>
    public class FeeVoucherBaseDto : UploadsContainingDTO
    {
        private DateTime _VoucherDate;
        /// <summary>
        /// The fee month. Unless FreezeDueDateAutoAdjustment is set, a new value moves DueDate into
        /// the same month and year, keeping its day where the month has it (31 becomes 30 in
        /// April).
        /// </summary>
        public DateTime VoucherDate
        {
            get => _VoucherDate;
            set
            {
                _VoucherDate = value;
                OnPropertyChanged(nameof(VoucherDate));
                if (!FreezeDueDateAutoAdjustment)
                {
                    var day = Math.Min(DueDate.Day, DateTime.DaysInMonth(value.Year, value.Month));
                    DueDate = new DateTime(value.Year, value.Month, day) + DueDate.TimeOfDay;
                }
            }
        }

        private DateTime _DueDate;
        /// <summary>
        /// Declared after VoucherDate, so JSON sets it last and a stored due date is kept.
        /// </summary>
        public DateTime DueDate
        {
            get => _DueDate;
            set
            {
                _DueDate = value;
                OnPropertyChanged(nameof(DueDate));
            }
        }

        private double _LatePenalty;
        /// <summary>
        /// An amount in Rs., or a percentage when IsLatePenaltyAPercentage is set.
        /// </summary>
        public double LatePenalty
        {
            get => _LatePenalty;
            set
            {
                _LatePenalty = value;
                OnPropertyChanged(nameof(LatePenalty));
            }
        }

        private bool _IsLatePenaltyAPercentage;
        public bool IsLatePenaltyAPercentage
        {
            get => _IsLatePenaltyAPercentage;
            set
            {
                _IsLatePenaltyAPercentage = value;
                OnPropertyChanged(nameof(IsLatePenaltyAPercentage));
            }
        }

        private ObservableCollection<AdditionalFeeCharge> _AdditionalFeeCharges = new ObservableCollection<AdditionalFeeCharge>();
        /// <summary>
        /// Observable so charges added or removed in the form show at once.
        /// </summary>
        public ObservableCollection<AdditionalFeeCharge> AdditionalFeeCharges
        {
            get => _AdditionalFeeCharges;
            set
            {
                _AdditionalFeeCharges = value;
                OnPropertyChanged(nameof(AdditionalFeeCharges));
            }
        }

        /// <summary>
        /// Stops VoucherDate from moving DueDate. Callers set it before posting, so the receiver
        /// keeps the due date as sent, and clear it when a voucher is opened for editing.
        /// </summary>
        public bool FreezeDueDateAutoAdjustment { get; set; }
    }
}
