/*
 * Common contract for each level of the learning content tree: title, content id, school, an
 * enabled flag with a change event, in-progress flags, and methods that push enablement down or
 * up.
 */
namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning
{
    public interface ILearningRelated
    {
        public event EventHandler? OnEnabledChanged;
        public string Title { get; set; }
        public string ContentId { get; set; }
        public bool IsEnabled { get; set; }

        public bool InternalInitInProgress { get; set; }

        public bool InternalParentEnableInProgress { get; set; }

        public bool InternalChildrenEnableInProgress { get; set; }
        public string SchoolName { get; set; }
        public void EnsureChildTree(bool enable);
        public void EnsureParentTree();
    }
}
