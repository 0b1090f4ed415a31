/*
 * Shows one question with its answer by reusing the question revision page, then hiding its
 * scoring, missed-points and audio controls.
 */
using TalvoTec.Custom.Interfaces;


namespace TalvoTec.Custom.Pages.SubPages.AI.RevisionAssistance
{
    public class QuestionAndAnswerPage : QuestionRevisionPage
    {
        public QuestionAndAnswerPage(string question, string answer, int questionNumber, int totalQuestions, string questionType) : base (question, answer, questionNumber, totalQuestions, questionType)
        {

            this.Title = "Q n A Page";

            // This body runs after the base constructor, so these settings override whatever
            // visibility the base page set up.
            AnswerDetailsPanel.IsVisible = true;
            YourScoreLabel.IsVisible = false;
            mainBorder.IsVisible = false; 
            ScoreLabel.IsVisible = false;
            MissedPointsPanel.IsVisible = false;
            AudioHandler.IsVisible = false;


        }
    }
}
