/*
 * Carries the question and answer lists returned for revision and renders them as text through
 * Output; Hints has no JsonPropertyName, so System.Text.Json maps it by its own property name.
 */
using ModelsSharedProject.DataModels.Interfaces;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ModelsSharedProject.DataModels.DTOs.AiAPIObjetcs
{
    public class RevisionAssistant : IAiResponseObject
    {
        [JsonPropertyName("Questions")]
        public List<string> Questions { get; set; }

        [JsonPropertyName("Answers")]
        public List<string> Answers { get; set; }
        public List<List<string>> Hints { get; set; }

        /// <summary>
        /// The Questions block ends with a newline but the Answers block does not, and Hints is
        /// left out of the result.
        /// </summary>
        public string Output()
        {
            string output = "";
            if (Questions != null
                && Questions.Count > 0) 
            {
                output += "Questions:" + "\n" + string.Join("\n", Questions) + "\n"; 
            }

            if (Answers != null 
                && Answers.Count > 0)
            {
                output += "Answers:" + "\n" + string.Join("\n", Answers);
            }

            return output;
        }
    }
}
