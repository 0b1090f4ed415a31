/*
 * Carries the fields sent when a fee voucher is posted. The due date travels as unparsed text, and
 * the amount received is nullable, so a voucher can be posted with no amount at all.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Application
{
    public class FeeVoucherPostDTO : UploadsContainingDTO
    {
        public string DueDateString { get; set; }
        public int AccountantId { get; set; }
        public int ParentId { get; set; }
        public int StudentId { get; set; }
        public int GradeId { get; set; }
        public string GradeName { get; set; }
        public double? AmountReceived { get; set; }
        public FeeVoucherStatus Status { get; set; }
    }
}
