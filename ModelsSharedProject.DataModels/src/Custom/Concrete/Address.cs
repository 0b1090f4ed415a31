using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    /// <summary>
    /// A postal address of a user, branch or publisher.
    /// </summary>
    public class Address : DataBaseModel
    {
        public string Street { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
    }
}
