/*
 * Sends the user's model to the server. Only if that succeeds does it reload the active user's
 * roles, mark the main shell as final and signal that the storyboard is complete.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Helpers;

namespace TalvoTec.Custom.ViewModels
{
    public class InitialUserViewModel : UserViewModel
    {
        public override async Task<bool> UpdateRemoteModel()
        {
            bool res = await UpdateServerWithModelInfo(Model);

            if (res)
            {
                await AuthenticationHelper.UpdateActiveUserRoles();
                StaticReferences.MainAppShell.IsFinalState = true;
                StaticReferences.OnstoryBoardCompleted();
            }

            return res;
        }

    }
}
