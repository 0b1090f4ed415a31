/*
 * Holds the chosen external login provider, if any, with the web authenticator's result.
 */
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.AccountTemplates.Views.Common
{
    public class ExternalProviderDetails
    {
        public ExternalLoginProviders? LoginProvider { get; set; }
        public WebAuthenticatorResult AuthenticationResult { get; set; }
    }
}
