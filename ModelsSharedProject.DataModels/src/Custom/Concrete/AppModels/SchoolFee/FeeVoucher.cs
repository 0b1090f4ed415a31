/*
 * A voucher billed to one student in one grade, optionally tied to that student's running fee
 * status and to its PreEditFeeVouchers records.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee
{
    public class FeeVoucher : BaseFeeVoucher
    {
        [Required]
        public int StudentId { get; set; }
        [Required]
        public int GradeId { get; set; }

        public virtual Student? Student { get; set; }
        public virtual Grade? Grade { get; set; }

        public virtual StudentFeeStatus? StudentFeeStatus { get; set; }
        public int? StudentFeeStatusId { get; set; }
        public virtual ICollection<PreEditFeeVoucher>? PreEditFeeVouchers { get; set; }
    }
}
