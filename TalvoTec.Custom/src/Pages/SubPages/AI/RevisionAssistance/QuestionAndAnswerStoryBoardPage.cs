/*
 * Builds a storyboard of read-only question-and-answer pages from a revision assistant model,
 * changing only the title and the kind of page created for each question.
 */
using System;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using ModelsSharedProject.DataModels.DTOs.AiAPIObjetcs;


namespace TalvoTec.Custom.Pages.SubPages.AI.RevisionAssistance
{
    public class QuestionAndAnswerStoryBoardPage : QuestionRevisionStoryBoardPage
    {
        public QuestionAndAnswerStoryBoardPage(RevisionAssistant model, string questionType) : base(model, questionType)
        {
            this.Title = "Questions";
        }

        /// <summary>
        /// Item1 of the pair becomes the question and Item2 the answer, matching the parameter
        /// order of QuestionAndAnswerPage's constructor; numbering and type pass through unchanged.
        /// </summary>
        protected override IStoryBoardPage GetPageForStoryBoard(int questionNumber, int totalQuestions, Tuple<string, string> QnApair, string questionType)
        {
            return new QuestionAndAnswerPage(
                QnApair.Item1, QnApair.Item2,
                questionNumber,
                totalQuestions,
                questionType);

        }

    }
}
