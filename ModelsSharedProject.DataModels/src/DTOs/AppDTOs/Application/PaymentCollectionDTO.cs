using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Application
{
    /// <summary>
    /// A fee payment collected against one voucher (ModelId), posted by an accountant or an
    /// auditor on behalf of one of the student's parents.
    /// </summary>
    public class PaymentCollectionDTO
    {
        public int ModelId { get; set; }
        public int StudentId { get; set; }
        public double? Receivable { get; set; }
        public double? AmountReceived { get; set; }
        public int? ParentId { get; set; }
        public int? AccountantId { get; set; }
        public int? AuditorId { get; set; }
        /// <summary>
        /// The student's parents as (id, name), offered for choosing who paid.
        /// </summary>
        public List<Tuple<int, string>> ParentNames { get; set; }
    }
}
