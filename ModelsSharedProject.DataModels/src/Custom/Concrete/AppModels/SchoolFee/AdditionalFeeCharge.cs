/*
 * An extra charge on a fee voucher, with an amount and a type. Nullable foreign keys tie it to a
 * live FeeVoucher, to a PreEditFeeVoucher snapshot, or to both.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee
{
    public class AdditionalFeeCharge : DataBaseModel
    {
        public double? Amount { get; set; }
        public AdditionalFeeChargeTypes? AdditionalFeeChargeType { get; set; }

        public int? FeeVoucherId { get; set; }
        public virtual FeeVoucher? FeeVoucher { get; set; }

        public int? PreEditFeeVoucherId { get; set; }
        public virtual PreEditFeeVoucher? PreEditFeeVoucher { get; set; }

        /// <summary>
        /// Copies only the amount, type and FeeVoucherId. Id, PreEditFeeVoucherId and both
        /// navigations are left at their defaults, so the copy carries no identity or pre-edit
        /// link.
        /// </summary>
        public AdditionalFeeCharge ShallowClone()
        {
            return new AdditionalFeeCharge()
            {
                Amount = this.Amount,
                AdditionalFeeChargeType = this.AdditionalFeeChargeType,
                FeeVoucherId = this.FeeVoucherId
            };
        }
    }
}
