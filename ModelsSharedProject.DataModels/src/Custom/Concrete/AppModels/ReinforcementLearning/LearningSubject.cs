/*
 * Subject node between a grade and its chapters. IsEnabled stores the new value before raising
 * OnEnabledChanged and PropertyChanged, so handlers read the new state, and does nothing on equal
 * values. EnsureChildTree sets this subject and recurses into each chapter, with the chapter
 * flagged as child-updating during its call. EnsureParentTree enables the grade when this subject,
 * one of its chapters, or any subject of the grade is enabled.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning
{
    public class LearningSubject : DataBaseModel, ILearningRelated
    {
        public event EventHandler? OnEnabledChanged;

        public int? LearningGradeId { get; set; }
        public virtual LearningGrade? LearningGrade { get; set; }

        public string Title { get; set; }
        public string ContentId { get; set; }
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
        public ICollection<LearningChapter>? LearningChapters { get; set; }

        public void EnsureChildTree(bool enable)
        {
            IsEnabled = enable;
            // A null chapter collection becomes an empty list, so only this subject changes.
            foreach (LearningChapter chapter in LearningChapters ?? new List<LearningChapter>())
            {
                chapter.InternalChildrenEnableInProgress = true;
                chapter.EnsureChildTree(enable);
                chapter.InternalChildrenEnableInProgress = false;
            }
        }
        public void EnsureParentTree()
        {
            if (LearningGrade != null)
            {
                LearningGrade.InternalParentEnableInProgress = true;
                // E.g. turning this subject off while another subject of the grade stays on leaves
                // the grade on; the grade's InternalParentEnableInProgress is true only around
                // this assignment.
                LearningGrade.IsEnabled = IsEnabled || (LearningChapters?.Any(c => c.IsEnabled) ?? false) || (LearningGrade?.LearningSubjects?.Any(s => s.IsEnabled) ?? false);
                LearningGrade.InternalParentEnableInProgress = false;
            }
        }
    }
}
