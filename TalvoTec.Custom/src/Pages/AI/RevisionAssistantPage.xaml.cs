/*
 * Sends photos to the "VisionRevision" endpoint for a given question type. It turns the JSON reply
 * into a RevisionAssistant and opens it in a modal page chosen by the virtual GetPageToDisplay.
 * Subclasses change that page or the title.
 */
using TalvoTec.Custom.Pages.SubPages;
using ModelsSharedProject.DataModels.DTOs.AiAPIObjetcs;
using Newtonsoft.Json;

namespace TalvoTec.Custom.Pages.AI;

public class RevisionAssistantPage : VisionAnalysisPage
{
    public RevisionAssistantPage(string questionType)
    {
        Title = "Revision Assistant";

        AIEndpoint = "VisionRevision";
        QuestionType = questionType;

        // Only these two question types add a suffix. For example, "MCQs" gives "Revision
        // Assistant (MCQs)", and any other value leaves the title unchanged.
        if(QuestionType == "MCQs")
            Title += " (MCQs)";
        else if (QuestionType == "Fill in the Blanks")
            Title += " (FIBs)";
    }

    protected override async Task<bool> ProcessAIResponseAsync(string response)
    {
        // Deserialize the JSON response into the RevisionAssistant object
        var revisionAssistant = JsonConvert.DeserializeObject<RevisionAssistant>(response);

        // The page is pushed modally on the shell's navigation stack, over this page.
        await Shell.Current.Navigation.PushModalAsync(GetPageToDisplay(revisionAssistant));

        return true;
    }

    /// <summary>
    /// Subclasses override this to show the same data in a different page. The question type is
    /// passed on unchanged.
    /// </summary>
    protected virtual Page GetPageToDisplay(RevisionAssistant revisionData)
    {
        return new SubPages.AI.RevisionAssistance.QuestionRevisionStoryBoardPage(revisionData, QuestionType);
    }
}
