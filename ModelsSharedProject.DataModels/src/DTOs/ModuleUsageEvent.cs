namespace ModelsSharedProject.DataModels.DTOs
{
    /// <summary>
    /// One use of an app module (a home-page tile), posted to "Analytics/LogUsageAnalytics".
    /// </summary>
    public class ModuleUsageEvent
    {
        public int AppModuleLogicalId { get; set; }
        public string UsageRole { get; set; }
    }
}
