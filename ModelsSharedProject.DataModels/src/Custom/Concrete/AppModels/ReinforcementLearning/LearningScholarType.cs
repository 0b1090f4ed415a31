/*
 * Whom a learner acts for; Student is an alias with the same value as OnBehalf.
 */
namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning
{
    public enum LearningScholarType
    {
        Self,
        OnBehalf,
        Student = OnBehalf
    }
}
