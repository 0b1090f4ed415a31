/*
 * Models a chapter that sits under a LearningSubject and owns LearningSeries, and keeps its
 * enabled flag in step across that hierarchy. EnsureChildTree pushes a new state down through
 * every series. EnsureParentTree recomputes the subject's state from this chapter, its series and
 * its sibling chapters. Each real change of IsEnabled raises OnEnabledChanged and then a
 * property-change notice, and the NotMapped in-progress flags are set true on a target only while
 * a cascaded change to it runs.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning
{
    public class LearningChapter : DataBaseModel, ILearningRelated
    {
        #region Properties
        public string? Title { get; set; }

        public int? LearningSubjectId { get; set; }
        public virtual LearningSubject? LearningSubject { get; set; }

        public ICollection<LearningSeries>? LearningSeries { get; set; }

        public string? ContentId { get; set; }

        private bool isEnabled; 
        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                // Assigning the value it already has does nothing, so no event or notice fires.
                if (value != IsEnabled)
                {
                    isEnabled = value;
                    OnEnabledChanged?.Invoke(this, EventArgs.Empty);
                    OnPropertyChanged(nameof(IsEnabled));
                }
            }
        }
        
        #endregion
       
        #region Hierarchy Control for Is Enabled
        /// <summary>
        /// Flags for Is Enabled Property
        /// </summary>
        /// 
        [NotMapped]
        public virtual bool InternalInitInProgress { get; set; }
        [NotMapped]
        public virtual bool InternalParentEnableInProgress { get; set; }
        [NotMapped]
        public virtual bool InternalChildrenEnableInProgress { get; set; }
        /// <summary>
        /// Used to avoid breaking the Publish/Subscribe flow on Is Enable
        /// </summary>
        public event EventHandler? OnEnabledChanged;

        public string? SchoolName { get; set; }

        /// <summary>
        /// Use the ItemIsEnabled function to avoid cascading the action when it is coming from the parent button
        /// </summary>
        /// 
        public void EnsureChildTree(bool enable)
        {
            // Update the UI
            IsEnabled = enable;

            // A null LearningSeries collection is treated as empty. Each series has
            // InternalChildrenEnableInProgress set only for the span of its own recursive
            // EnsureChildTree call, and cleared after it.
            foreach (var c in LearningSeries ?? [])
            {
                // Ensure full decoupling of events
                c.InternalChildrenEnableInProgress = true;
                c.EnsureChildTree(enable);
                c.InternalChildrenEnableInProgress = false;
            }
        }

        public void EnsureParentTree()
        {
            if (LearningSubject != null)
            {
                // Ensure full decoupling of events
                LearningSubject.InternalParentEnableInProgress = true;
                // The subject ends up enabled if this chapter, any of its series or any chapter of
                // the subject is enabled. It is disabled only when all of them are off.
                LearningSubject.IsEnabled = IsEnabled 
                    || ((LearningSeries?.Any(s => s.IsEnabled) ?? false))
                    || (LearningSubject.LearningChapters?.Any(c => c.IsEnabled) ?? false);
                LearningSubject.InternalParentEnableInProgress = false;
            }
        }
        #endregion
    }
}
