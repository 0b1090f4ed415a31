/*
 * Lists the branch dashboard kinds: overall, branch-specific and KPI-based.
 */
using Microsoft.Maui.Controls;
using TalvoTec.Custom.AccountTemplates.Helpers;




namespace TalvoTec.Custom.Pages.Home.Dashboards.Branches
{
    public enum BranchDashboardType
    {
        Overall,
        BranchSpecific,
        KPIBased
    }
}
