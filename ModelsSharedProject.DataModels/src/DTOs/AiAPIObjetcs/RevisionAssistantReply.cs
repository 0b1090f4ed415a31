/*
 * RevisionAnswerCheck groups a numeric score with the key points covered and missed, while
 * RevisionAssistantReply adds QuestionType to the inherited question and answer lists.
 */
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AiAPIObjetcs
{
    public class RevisionAnswerCheck
    {
        public double Score { get; set; }
        public List<string> KeyPointsCovered { get; set; }
        public List<string> KeyPointsMissed { get; set; }
    }

    public class RevisionAssistantReply : RevisionAssistant
    {
        public string QuestionType { get; set; }
    }
}
