/*
 * Defines the AppPhase lifecycle states and a static helper that opens a server-hosted file
 * outside the app.
 */
using ModelsSharedProject.DataModels.Custom.Concrete;
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Helpers.SubPages;
using System;
using System.Threading.Tasks;


namespace TalvoTec.Custom.AccountTemplates.Helpers
{
    public enum AppPhase
    {
        InitialStoryBoard,
        LoggedOff,
        LoggedIn,
        InActive,
        Active
    }

    public class AppUtilities
    {

        public static async Task OpenRemoteFileInExternalBrowser(string filename)
        {
            // The URL is RemoteServerUrl's text followed directly by filename, so filename must
            // supply any separator or escaping.
            await UploadsHandlerPage.OpenFileInDefaultBrowserAsync(StaticReferences.RemoteServerUrl.ToString()
                + filename, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.External);
        }
    }


}
