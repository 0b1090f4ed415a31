/*
 * Home page that reuses the accountant home page layout but removes modules using the "Auditor"
 * role policy.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using System.Timers;

namespace TalvoTec.Custom.Pages.Home;

public class AuditorHomePage : AccountantHomePage
{
    public override void UpdateUIModulesAccordingToPolicy()
    {
        AdministratorHomePage.RemoveUnusedModules(mainGrid, targetRole: "Auditor");
    }
}
