using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    /// <summary>
    /// A professional that a user has marked as a favourite.
    /// </summary>
    public class Favourite : DataBaseModel
    {
        public int ProfessionalId { get; set; }
        public int UserId { get; set; }
    }
}
