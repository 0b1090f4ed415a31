/*
 * Learning content node kinds, Grade = 0 through Slide = 5, each with a matching LEARNING_ alias.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum LearningContentNodeTypes
    {
        Grade,
        Subject,
        Chapter,
        Series,
        Tutorial,
        Slide,

        // Names the callers use for the members above.
        LEARNING_GRADE = Grade,
        /// <summary>
        /// Each alias equals its member, so a switch cannot list both as case labels.
        /// </summary>
        LEARNING_SUBJECT = Subject,
        LEARNING_CHAPTER = Chapter,
        LEARNING_SERIES = Series,
        LEARNING_TUTORIAL = Tutorial,
        LEARNING_SLIDE = Slide
    }
}
