/*
 * A revision assistant that shows its results in the question-and-answer storyboard page under its
 * own title.
 */
using TalvoTec.Custom.Pages.SubPages;
using ModelsSharedProject.DataModels.DTOs.AiAPIObjetcs;
using Newtonsoft.Json;

namespace TalvoTec.Custom.Pages.AI;

public class TestCreationPage : RevisionAssistantPage
{
	public TestCreationPage(string questionType) : base(questionType)
    {
        Title = "Question Generator";
    }

    /// <summary>
    /// Same data and question type as the base page. Only the page type differs.
    /// </summary>
    protected override Page GetPageToDisplay(RevisionAssistant revisionData)
    {
        return new SubPages.AI.RevisionAssistance.QuestionAndAnswerStoryBoardPage(revisionData, QuestionType);
    }
}
