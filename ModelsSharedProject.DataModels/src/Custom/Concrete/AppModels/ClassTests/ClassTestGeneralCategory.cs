/*
 * A stored category record that pairs one ClassTestGeneralCategories value with the subjects filed
 * under it.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ClassTests
{
    public class ClassTestGeneralCategory : DataBaseModel
    {
        public ClassTestGeneralCategories GeneralClassTestCategory { get; set; }

        public virtual ICollection<Subject>? Subjects { get; set; }
    }
}
