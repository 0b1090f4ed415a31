/*
 * Payment providers, AsaanBill = 0 to RazorPay = 4; PayPal and Stripe have no Display attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum PaymentProviders
    {
        [Display(Name = "1 - Bill")]
        AsaanBill,
        [Display(Name = "Easy Paisa")]
        EasyPaisa,
        PayPal,
        Stripe,
        [Display(Name = "Razor Pay")]
        RazorPay,
    }
}
