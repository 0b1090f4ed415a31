/*
 * Decides whether a user may use paid features: admins and trial users always qualify, and others
 * need a CreditValidity date still in the future; ResetBalance clears an expired date, or any date
 * when forced.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.Payments;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelsSharedProject.DataModels.Custom.Abstract
{
    public abstract class PayingUser : DataBaseModel
    {
        public bool IsAdminUser { get; set; }
        public bool IsUserOnTrial { get; set; }
        public DateTime? CreditValidity { get; set; }
        public ICollection<Payment>? Payments { get; set; }
        public void ResetBalance(bool forceReset = false)
        {
            // Example: a validity date of yesterday is cleared, while one of tomorrow is kept
            // unless forceReset is true.
            if (forceReset || (CreditValidity is not null && CreditValidity < DateTime.Now))
                CreditValidity = null;
        }
        public void SetValidity (DateTime validity) { 
            CreditValidity = validity;
        }
        public bool HasSufficientBalance()
        {
            if (IsAdminUser)
                return true;
            if (IsUserOnTrial)
                return true;
            if (CreditValidity is null)
                return false;
            if (CreditValidity < DateTime.Now)
                return false;
            return true;
        }
    }
}
