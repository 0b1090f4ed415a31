using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Results;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Tuition;
using ModelsSharedProject.DataModels.Custom.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning;

/// <summary>
/// The points fields are nullable, so a scholar can hold null rather than 0 until they are set.
/// </summary>
public class LearningScholar : PayingUser
{
    public int? UserId { get; set; }
    public virtual User? User { get; set; }

    public LearningScholarType? LearningScholarType { get; set; }

    // Related Info
    public int? StudentId { get; set; }
    /// <summary>
    /// Optional link. A scholar can exist without a Student, with Name held as separate text.
    /// </summary>
    public virtual Student? Student { get; set; }

    // The sum of total points EARNED (1 point for all-time)
    public int? TotalPointsEarned { get; set; }

    // The balance points that can be used to redeem things
    public int? CurrentPointsBalance { get; set; }

    // The date in which the last time a reel was accessed for earning points by the scholar
    public DateTime? LastActivityDate { get; set; }

    public string? Name { get; set; }

    public virtual ICollection<LearningSlide>? LearningSlides { get; set; }
}
