using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    /// <summary>
    /// An area a professional is expert in.
    /// </summary>
    public class Expertise : DataBaseModel
    {
        public string Name { get; set; }
    }
}
