/*
 * Series node of the learning tree, between a chapter and its tutorials. IsEnabled raises
 * OnEnabledChanged, then PropertyChanged, only on a real change. EnsureChildTree applies a state
 * to this series and then recursively to each tutorial, with that tutorial's
 * InternalChildrenEnableInProgress true while it is updated. EnsureParentTree recomputes the
 * chapter's flag from this series, its tutorials and every series in the chapter.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning
{
    public class LearningSeries : DataBaseModel, ILearningRelated
    {
        public event EventHandler? OnEnabledChanged;

        public int? LearningChapterId { get; set; }
        public virtual LearningChapter? LearningChapter { get; set; }
        public string Title { get; set; }
        public string ContentId { get; set; }
        public ICollection<LearningTutorial>? LearningTutorials { get; set; }

        private bool isEnabled;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                // Comparing first means assigning the current value raises no events, so a handler
                // that reassigns the same value does not loop.
                if (value != IsEnabled)
                {
                    isEnabled = value;
                    OnEnabledChanged?.Invoke(this, EventArgs.Empty);
                    OnPropertyChanged();
                }
            }
        }

        [NotMapped]
        public virtual bool InternalInitInProgress { get; set; }

        [NotMapped]
        public virtual bool InternalParentEnableInProgress { get; set; }

        [NotMapped]
        public virtual bool InternalChildrenEnableInProgress { get; set; }
        public string SchoolName { get; set; }

        public void EnsureChildTree(bool enable)
        {
            IsEnabled = enable;
            // A null tutorial collection is treated as empty.
            foreach (LearningTutorial tutorial in LearningTutorials ?? [])
            {
                tutorial.InternalChildrenEnableInProgress = true;
                tutorial.EnsureChildTree(enable);
                tutorial.InternalChildrenEnableInProgress = false;
            }
        }
        public void EnsureParentTree()
        {
            if (LearningChapter != null)
            {
                LearningChapter.InternalParentEnableInProgress = true;
                // Any enabled input keeps the chapter on, e.g. this series off with no tutorial on
                // but another series on leaves the chapter enabled; the chapter turns off only
                // when none is on.
                LearningChapter.IsEnabled = IsEnabled || (LearningTutorials?.Any(t => t.IsEnabled) ?? false) || (LearningChapter?.LearningSeries?.Any(s => s.IsEnabled) ?? false);
                LearningChapter.InternalParentEnableInProgress = false;
            }
        }
    }
}
