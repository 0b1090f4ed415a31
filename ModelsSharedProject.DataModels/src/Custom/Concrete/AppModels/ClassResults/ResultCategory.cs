/*
 * A result category with a Name, derived from StaticDataBaseModel, and holding a virtual
 * collection of Branch entities.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.Collections;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ClassResults
{
    public class ResultCategory : StaticDataBaseModel
    {
        public string Name { get; set; }

        public virtual ICollection<Branch> Branches { get; set; }
    }
}
