using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Channel through which a contact value reaches a user.
    /// </summary>
    public enum ContactTypes
    {
        [Display(Name = "Email Address")]
        Email,
        [Display(Name = "Phone Number")]
        PhoneNumber,
        [Display(Name = "PSID")]
        Psid,

        // The name the personnel pages use for the member above.
        Phone = PhoneNumber,
    }
}
