/*
 * Fee voucher view data that extends FeeVoucherBaseDto with amounts, people and grade names, ids
 * and edit history, plus a computed Details message. The Status setter raises change notifications
 * for both Status and StatusForDisplay, because the display text is derived from Status through
 * AppEnums.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing
{
    public class FeeVoucherDetailDTO : FeeVoucherBaseDto
    {
        /// <summary>
        /// The message depends on the sign of Receivable. Zero gives the paid text followed by
        /// AmountsReceived. A negative value shows the number as is, so -500 reads 'Rs.-500'. A
        /// null Receivable fails all three comparisons and returns null.
        /// </summary>
        public String Details
        {
            get
            {
                String result = null;

                if(Receivable == 0)
                {
                    result = "Fee has been paid. "+AmountsReceived;
                }
                else if(Receivable > 0)
                {
                    // The due date uses 'dd MMM yyy', which prints four-digit years in full. For
                    // example, Receivable 1500 with LatePenaltyCharge 200 ends '...' +
                    // AmountsReceived + 'Late Penalty Charge is Rs.200', with no space unless
                    // AmountsReceived supplies one.
                    result = $"Amount of Rs.{Receivable} is due before " + $"{DueDate.ToString("dd MMM yyy")}" + ". "+AmountsReceived;
                    result += "Late Penalty Charge is Rs." + LatePenaltyCharge;
                }
                else if(Receivable < 0)
                {
                    result = $"Amount of Rs.{Receivable} is due for refund. Please contact the school in this regard.";
                }
                

                return result;
            }
        }

        public bool IsNewModel { get; set; }
        public String StaffComments { get; set; }
        
        public double? Receivable { get; set; }

        public double? ReceivableBeforeDueDate { get; set; }
        public double? ReceivableAfterDueDate { get; set; }

        public double? LatePenaltyCharge { get; set; }

        public String AmountsReceived { get; set; }
        
        public String EditHistory { get; set; }

        public List<String> ParentNames { get; set; }
        public List<String> AccountantNames { get; set; }
        public String StudentName { get; set; }
        public double? AmountDue { get; set; }

        public String GradeName { get; set; }

        public String BranchName { get; set; }
        public String BranchSchoolName { get; set; }

        public String VoucherNumber { get; set; }

        public int AccountantId { get; set; }
        public int ParentId { get; set; }

        public int StudentId { get; set; }

        public int GradeId { get; set; }

        FeeVoucherStatus _Status;
        public FeeVoucherStatus Status
        {
            get { return _Status; }
            set
            {
                _Status = value;
                // StatusForDisplay has no setter, so this setter announces its change as well.
                OnPropertyChanged(nameof(Status));
                OnPropertyChanged(nameof(StatusForDisplay));
            }
        }

        public String StatusForDisplay => AppEnums.GetDisplayNameFromEnumValue(Status);
    }
}
