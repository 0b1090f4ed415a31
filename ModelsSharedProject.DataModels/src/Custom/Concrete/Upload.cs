using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    /// <summary>
    /// A file uploaded to the server and attached to a record.
    /// </summary>
    public class Upload : DataBaseModel
    {
        public string Url { get; set; }
        public UploadTypes? UploadType { get; set; }
    }
}
