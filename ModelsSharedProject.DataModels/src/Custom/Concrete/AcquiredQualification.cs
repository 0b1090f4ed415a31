using System;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    /// <summary>
    /// A qualification a professional has acquired, and when it was granted.
    /// </summary>
    public class AcquiredQualification : DataBaseModel
    {
        public DateTime Granted { get; set; }
        public string QualificationId { get; set; }
        public virtual Qualification Qualification { get; set; }
    }
}
