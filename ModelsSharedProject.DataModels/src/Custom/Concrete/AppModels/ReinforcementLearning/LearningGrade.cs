using ModelsSharedProject.DataModels.Custom.Abstract;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning;

/// <summary>
/// Top of the hierarchy: enabling or disabling here cascades down through every subject.
/// </summary>
public class LearningGrade : DataBaseModel, ILearningRelated
{
    #region Properties
    public string? Title { get; set; }

    public ICollection<LearningSubject>? LearningSubjects { get; set; }    

    public string? ContentId { get; set; }

    private bool isEnabled;
    public bool IsEnabled
    {
        get => isEnabled;
        set
        {
            // Events fire only on a real change, which stops repeated cascades at nodes already in
            // the target state.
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

        // Each subject is flagged while its own subtree is updated, so its handlers can tell the
        // change came from this grade.
        foreach (var c in LearningSubjects ?? [])
        {
            // Ensure full decoupling of events.
            // Do this so that the flow is not broken
            c.InternalChildrenEnableInProgress = true;
            c.EnsureChildTree(enable);
            c.InternalChildrenEnableInProgress = false;
        }
    }   

    /// <summary>
    /// A grade has no parent here, so there is nothing to update upward.
    /// </summary>
    public void EnsureParentTree()
    {
        
    }
    #endregion
}
