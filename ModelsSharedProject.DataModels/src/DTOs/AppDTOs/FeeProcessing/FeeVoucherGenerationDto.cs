using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing
{
    /// <summary>
    /// The request that generates fee vouchers for a branch: the voucher options, and when
    /// ModelType is set ("Student" or "Grade"), the students or grades chosen for it.
    /// </summary>
    public class FeeVoucherGenerationDto : FeeVoucherBaseDto
    {
        public int BranchId { get; set; }
        /// <summary>
        /// Null generates vouchers for the whole branch.
        /// </summary>
        public string ModelType { get; set; }
        public List<ListItemDTO> SelectedModels { get; set; } = new List<ListItemDTO>();
    }
}
