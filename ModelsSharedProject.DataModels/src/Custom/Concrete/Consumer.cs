using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    /// <summary>
    /// A user taking sessions from professionals.
    /// </summary>
    public class Consumer : DataBaseModel
    {
        public int UserId { get; set; }
        public virtual User User { get; set; }
    }
}
