/*
 * Exposes MonitoringMetricDto under a view-model name and adds no members.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.BranchMonitoring;

namespace TalvoTec.Custom.ViewModels.Dashboards.Branches
{
    public class BranchSummaryViewModel : MonitoringMetricDto
    {
    }
}
