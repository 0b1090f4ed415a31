/*
 * Metric entity tied to an optional app module through a nullable foreign key and its navigation.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.BranchMonitoring
{
    public class MonitoringMetric : DataBaseModel
    {
        public int? AppModuleId { get; set; }
        public virtual AppModule? AppModule { get; set; }
    }
}
