/*
 * Holds the contact details an authentication flow collects, filled in after a successful send.
 */
namespace TalvoTec.Custom.Pages.Authentication
{
    public class AuthenticationParameters
    {
        public string MobileNumber { get; set; }
        public string EmailAddress { get; set; }

        public AuthenticationParameters()
        {
            
        }
    }
}
