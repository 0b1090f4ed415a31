using System.Collections.Generic;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    /// <summary>
    /// A profession a professional works in, with the qualifications it recognises.
    /// </summary>
    public class Profession : DataBaseModel
    {
        public string ProfessionType { get; set; }
        public virtual ICollection<Qualification> Qualifications { get; set; }
    }
}
