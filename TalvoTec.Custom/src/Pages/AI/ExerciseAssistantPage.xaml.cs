/*
 * A revision assistant preset to the "Exercise Hints" question type, with its own title.
 */
using TalvoTec.Custom.Pages.SubPages;
using ModelsSharedProject.DataModels.DTOs.AiAPIObjetcs;
using Newtonsoft.Json;

namespace TalvoTec.Custom.Pages.AI;

public class ExerciseAssistantPage : RevisionAssistantPage
{
    public ExerciseAssistantPage() : base("Exercise Hints")
    {
        // This replaces the title the base constructor set.
        Title = "Exercise Assistant";
    }
}
