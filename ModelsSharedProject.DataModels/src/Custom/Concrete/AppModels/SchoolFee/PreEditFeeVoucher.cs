/*
 * A snapshot of a fee voucher taken before an edit, recording the editor's name and the editing
 * date, and linked to the live FeeVoucher. CalculateEditInfo compares a reference voucher with a
 * test voucher field by field: amount due, voucher date, due date, late penalty and its type, then
 * the additional charges matched by charge type. It builds a readable change log from the
 * differences. The reference must be a PreEditFeeVoucher, because its editor name and editing date
 * head the log.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee
{
    public class PreEditFeeVoucher : BaseFeeVoucher
    {
        public string EditorName { get; set; }

        public int? FeeVoucherId { get; set; }
        public virtual FeeVoucher? FeeVoucher { get; set; }

        public DateTime EditingDate { get; set; }

        /// <summary>
        /// Returns "None" when nothing differs; otherwise it returns a header line, one line per
        /// change, and a trailing blank line.
        /// </summary>
        public static string CalculateEditInfo(BaseFeeVoucher refVoucher, BaseFeeVoucher testVoucher)
        {
            // If AmountDue is null on either side, the difference is null, which does not equal 0,
            // so the amount line is written.
            double? amountDueDifference = refVoucher.AmountDue - testVoucher.AmountDue;
            TimeSpan voucherDateDifference = refVoucher.VoucherDate - testVoucher.VoucherDate;
            TimeSpan dueDateDifference = refVoucher.DueDate - testVoucher.DueDate;
            double latePenaltyDifference = refVoucher.LatePenalty - testVoucher.LatePenalty;
            bool isLatePenaltyTypeChanged = refVoucher.IsLatePenaltyAPercentage != testVoucher.IsLatePenaltyAPercentage;

            // "<START>" marks that nothing has been appended yet; it is later either replaced by
            // the header or compared against to decide on "None".
            string message = "<START>";

            message += amountDueDifference == 0 ? "" : "Amount Due was changed from Rs." + refVoucher.AmountDue.ToString() + " to Rs." + testVoucher.AmountDue.ToString() + "\n";
            message += voucherDateDifference.TotalMilliseconds == 0 ? "" : "VoucherDate was changed from " + refVoucher.VoucherDate.ToString(AppConfig.AppModules.FeeProcessing.DateTimeFormat) + " to " + testVoucher.VoucherDate.ToString(AppConfig.AppModules.FeeProcessing.DateTimeFormat) + "\n";
            message += dueDateDifference.TotalMilliseconds == 0 ? "" : "DueDate was changed from " + refVoucher.DueDate.ToString(AppConfig.AppModules.FeeProcessing.DateTimeFormat) + " to " + testVoucher.DueDate.ToString(AppConfig.AppModules.FeeProcessing.DateTimeFormat) + "\n";
            message += latePenaltyDifference == 0 ? "" : "Late Penalty was changed from Rs." + refVoucher.LatePenalty.ToString() + " to Rs." + testVoucher.LatePenalty.ToString() + "\n";

            if (isLatePenaltyTypeChanged)
            {
                // The wording follows the reference side: a reference that used a percentage means
                // the test uses a physical amount.
                if (refVoucher.IsLatePenaltyAPercentage)
                {
                    message += "Late Penalty Type was changed from a % to physical amount\n";
                }
                else
                {
                    message += "Late Penalty Type was changed from a physical amount to %\n";
                }
            }

            ICollection<AdditionalFeeCharge> additionalFeeChargesRefList = refVoucher.AdditionalFeeCharges;
            ICollection<AdditionalFeeCharge> additionalFeeChargesTestList = testVoucher.AdditionalFeeCharges;

            // Charges with a null type are dropped from the comparison, and ToDictionary throws if
            // two charges on one voucher share a type.
            var refChargesDict = (additionalFeeChargesRefList ?? new List<AdditionalFeeCharge>()).Where(c => c.AdditionalFeeChargeType != null).ToDictionary(c => c.AdditionalFeeChargeType);
            var testChargesDict = (additionalFeeChargesTestList ?? new List<AdditionalFeeCharge>()).Where(c => c.AdditionalFeeChargeType != null).ToDictionary(c => c.AdditionalFeeChargeType);

            foreach (var charge in refChargesDict)
            {
                // Example: the reference has type A at 100 and type B at 50, and the test has A at
                // 120 and C at 30. A is reported as changed and B as removed here, and C is
                // reported as added by the next loop.
                if (!testChargesDict.TryGetValue(charge.Key, out var testCharge))
                {
                    // Charge was deleted
                    message += charge.Value.AdditionalFeeChargeType.GetDisplayNameFromEnumValue() + " of amount Rs." + charge.Value.Amount.ToString() + " removed.\n";
                }
                else if (!AreChargesEqual(charge.Value, testCharge))
                {
                    // Charge was modified
                    message += testCharge.AdditionalFeeChargeType.GetDisplayNameFromEnumValue() + " changed from Rs." + charge.Value.Amount.ToString() + " to Rs." + testCharge.Amount.ToString() + ".\n";
                }
            }

            // Identify added charges
            foreach (var testCharge in testChargesDict)
            {
                // Only types absent from the reference are reported here; types present on both
                // sides were handled by the loop above.
                if (!refChargesDict.ContainsKey(testCharge.Key))
                {
                    // Charge was added
                    message += testCharge.Value.AdditionalFeeChargeType.GetDisplayNameFromEnumValue() + " of amount Rs." + testCharge.Value.Amount.ToString() + " added.\n";
                }
            }

            // The as-cast yields null when refVoucher is not a PreEditFeeVoucher, and reading
            // EditingDate would then throw, so the snapshot must be passed as the reference.
            DateTime? date = (refVoucher as PreEditFeeVoucher).EditingDate;

            if (message != "<START>")
            {
                // The header names the editor and the editing date; the date is never null here
                // because EditingDate is a non-nullable DateTime.
                string text = message.Replace("<START>", "Changes Made by " + (refVoucher as PreEditFeeVoucher).EditorName + " on " + date?.ToString(AppConfig.AppModules.FeeProcessing.DateTimeFormat) + ":\n");
                return text + "\n\n";
            }

            return "None";
        }

        private static bool AreChargesEqual(AdditionalFeeCharge a, AdditionalFeeCharge b)
        {
            // The types always match here, since both charges come from the same dictionary key,
            // so only Amount decides; two null amounts count as equal.
            return a.Amount == b.Amount &&
                   a.AdditionalFeeChargeType == b.AdditionalFeeChargeType;
        }
    }
}
