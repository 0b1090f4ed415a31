/*
 * A voucher billed to a staff member, with optional links to a teacher, a school coordinator and a
 * school admin. BranchId is marked Required, so validation rejects a voucher that has none.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee
{
    public class StaffFeeVoucher : BaseFeeVoucher
    {
        public int? TeacherId { get; set; }
        public virtual Teacher? Teacher { get; set; }

        public int? SchoolCoordinatorId { get; set; }
        public virtual SchoolCoordinator? SchoolCoordinator { get; set; }

        public int? SchoolAdminId { get; set; }
        public virtual SchoolAdmin? SchoolAdmin { get; set; }

        // Cannot store a voucher if this is not filled in
        [Required]
        public int? BranchId { get; set; }
        public virtual Branch? Branch { get; set; }
    }
}
