using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Levels of the learning content tree, listed from the broadest (Grade) to the finest (Slide).
    /// </summary>
    public enum LearningContentNodeTypes
    {
        Grade,
        Subject,
        Chapter,
        Series,
        Tutorial,
        Slide
    }
}
