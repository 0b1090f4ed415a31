/*
 * Subclass of InitialAuthenticationPage that adds nothing, handing the optional parameters
 * straight to its base constructor.
 */
using TalvoTec.Custom.Pages.Authentication;

namespace TalvoTec.Custom.AccountTemplates.Views.StoryBoards.FirstUse
{
    public class InitialDummyAuthenticationPage : InitialAuthenticationPage
    {
        public InitialDummyAuthenticationPage(AuthenticationParameters authenticationParameters = null) : base(authenticationParameters)
        {
        }
    }
}
