/*
 * Data carried to print one student's fee voucher: identity and class details, the fee period with
 * its issue and due dates, the late fine, both payable totals, and a list of named fee amounts
 * that make up the bill.
 */
using System;
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing
{
    public class FeeVoucherPrintingDTO
    {
        public int StudentId { get; set; }
        public string StudentName { get; set; }
        public string FatherName { get; set; }
        public string VoucherNumber { get; set; }
        public int RollNo { get; set; }
        public string ClassSection { get; set; }
        public string FeePeriod { get; set; }
        public DateTime IssueDate { get; set; }
        public DateTime DueDate { get; set; }
        /// <summary>
        /// Nothing here computes these three amounts from each other or from FeeComponents, so
        /// whoever fills the object must keep them consistent.
        /// </summary>
        public double FineAfterDueDate { get; set; }
        public double NetPayableWithinDueDate { get; set; }
        public double NetPayableAfterDueDate { get; set; }

        // List of fee components for this student
        public List<FeeComponentDTO> FeeComponents { get; set; }
    }

    public class FeeComponentDTO
    {
        public string Name { get; set; }
        public double Amount { get; set; }
    }
}
