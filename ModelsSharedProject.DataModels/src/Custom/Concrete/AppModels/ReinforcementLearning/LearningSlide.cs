/*
 * Leaf node of the learning tree under a tutorial, carrying a URL, a transcript, scholars and
 * assignments. IsEnabled raises its events only on a real change. EnsureChildTree sets just this
 * slide's flag, since nothing sits below it. EnsureParentTree makes the tutorial enabled exactly
 * when this slide or any slide of the tutorial is enabled, with the tutorial's
 * InternalParentEnableInProgress true during that assignment.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning
{
    public class LearningSlide : DataBaseModel, ILearningRelated
    {
        public event EventHandler? OnEnabledChanged;

        public int? LearningTutorialId { get; set; }
        public virtual LearningTutorial? LearningTutorial { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
        public string ContentId { get; set; }
        public string Transcript { get; set; }
        /// <summary>
        /// Not mapped to the database, so its value lives only on the loaded object.
        /// </summary>
        [NotMapped]
        public string? TranscriptData { get; set; }
        private bool isEnabled;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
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
        public virtual ICollection<LearningScholar>? LearningScholars { get; set; }
        public virtual ICollection<Assignment>? Assignments { get; set; }

        public void EnsureChildTree(bool enable)
        {
            IsEnabled = enable;
        }
        public void EnsureParentTree()
        {
            if (LearningTutorial != null)
            {
                LearningTutorial.InternalParentEnableInProgress = true;
                // Reads the siblings' backing field, which holds the same value as IsEnabled; e.g.
                // disabling the last enabled slide turns the tutorial off.
                LearningTutorial.IsEnabled = IsEnabled || (LearningTutorial?.LearningSlides?.Any(s => s.isEnabled) ?? false);
                LearningTutorial.InternalParentEnableInProgress = false;
            }
        }
    }
}
