using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    /// <summary>
    /// A module of the app, named by its logical id (an AppModules value), as a branch can leave it unused.
    /// </summary>
    public class AppModule : DataBaseModel
    {
        public int? LogicalId { get; set; }
    }
}
