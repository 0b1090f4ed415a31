using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    /// <summary>
    /// A student's claim on a lost or found item.
    /// </summary>
    public class LostAndFoundClaim : DataBaseModel
    {
        public int StudentId { get; set; }
        public virtual Student Student { get; set; }
        public int LostAndFoundId { get; set; }
        public virtual LostAndFound LostAndFound { get; set; }
    }
}
