/*
 * Tutorial node between a series and its slides. IsEnabled raises both events only on a real
 * change. EnsureChildTree sets this tutorial and each slide, with each slide flagged as
 * child-updating while it is set. EnsureParentTree recomputes the series flag from this tutorial,
 * its slides and all tutorials of the series.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning
{
    public class LearningTutorial : DataBaseModel, ILearningRelated
    {
        public event EventHandler? OnEnabledChanged;

        public int? LearningSeriesId { get; set; }
        public virtual LearningSeries? LearningSeries { get; set; }

        public string Title { get; set; }
        public string ContentId { get; set; }
        private bool isEnabled;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                // The field is stored before the events are raised, so handlers see the new value;
                // equal assignments raise nothing.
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
        public ICollection<LearningSlide>? LearningSlides { get; set; }

        public void EnsureChildTree(bool enable)
        {
            IsEnabled = enable;
            // A null slide list acts as empty; slides set only their own flag, so the recursion
            // ends here.
            foreach (LearningSlide slide in LearningSlides ?? [])
            {
                slide.InternalChildrenEnableInProgress = true;
                slide.EnsureChildTree(enable);
                slide.InternalChildrenEnableInProgress = false;
            }
        }
        public void EnsureParentTree()
        {
            if (LearningSeries != null)
            {
                LearningSeries.InternalParentEnableInProgress = true;
                // E.g. with this tutorial and its slides off but another tutorial of the series
                // on, the series stays on; the series' parent-update flag is set only around this
                // assignment.
                LearningSeries.IsEnabled = IsEnabled || (LearningSlides?.Any(s => s.IsEnabled) ?? false) || (LearningSeries?.LearningTutorials?.Any(t => t.IsEnabled) ?? false);
                LearningSeries.InternalParentEnableInProgress = false;
            }
        }
    }
}
