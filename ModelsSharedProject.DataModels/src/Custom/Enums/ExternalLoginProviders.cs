/*
 * Sign-in providers, Google = 0 to Apple = 4.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum ExternalLoginProviders
    {
        [Display(Name = "Google")]
        Google,
        [Display(Name = "Facebook")]
        Facebook,
        [Display(Name = "Twitter")]
        Twitter,
        /// <summary>
        /// Microsoft = 3 is shared by the Outlook alias, so Enum.GetValues lists 3 twice and
        /// ToString on 3 may give either name.
        /// </summary>
        [Display(Name = "Microsoft")]
        Microsoft,
        [Display(Name = "Apple")]
        Apple,

        // Name the callers use for the member above.
        Outlook = Microsoft
    }
}
