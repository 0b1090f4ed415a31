/*
 * Extra fee charge kinds, each with a Display name for screens; values run Miscellaneous = 0 to
 * SiblingDiscount = 8, and the blank lines do not affect the numbering.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum AdditionalFeeChargeTypes
    {
        [Display(Name = "Miscellaneous Charges")]
        Miscellaneous,
        [Display(Name = "Security Fee")]
        SecurityFee,
        [Display(Name = "Annual Fee")]
        AnnualFee,
        [Display(Name = "Admission Charges")]
        AdmissionCharges,
        [Display(Name = "Transport Fee")]
        TransportFee,
        [Display(Name = "Board Registration Fee")]
        BoardRegFee,

        [Display(Name = "Development Charges")]
        DevelopmentCharges,
        [Display(Name = "Generator Charges")]
        GeneratorCharges,

        /// <summary>
        /// SiblingDiscount = 8 has no sign or flag of its own and sits in the same enum as the
        /// charges.
        /// </summary>
        [Display(Name = "Sibling Discount")]
        SiblingDiscount
    } 
}
