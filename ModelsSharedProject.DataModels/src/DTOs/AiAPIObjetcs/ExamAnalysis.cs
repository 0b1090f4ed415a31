/*
 * Holds an exam-analysis result read with System.Text.Json, where each property name matches its
 * JSON key, and flattens its answer lists and subjective text into one display string through
 * Output. Only the math, MCQ, fill-in-the-blank and subjective members feed that string;
 * SpellingErrors and GrammarErrors are carried but never read here.
 */
using ModelsSharedProject.DataModels.Interfaces;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ModelsSharedProject.DataModels.DTOs.AiAPIObjetcs
{
    public class ExamAnalysis : IAiResponseObject
    {
        [JsonPropertyName("MathAnswerCorrectnesses")]
        public List<string> MathAnswerCorrectnesses { get; set; }

        [JsonPropertyName("SelectedMCQAnswers")]
        public List<string> SelectedMCQAnswers { get; set; }

        [JsonPropertyName("VerbatimTextPoint3")]
        public string VerbatimTextPoint3 { get; set; }

        [JsonPropertyName("KeyPointsAndIdeasForPoint3")]
        public List<string> KeyPointsAndIdeasForPoint3 { get; set; }

        [JsonPropertyName("FillInTheBlankAnswers")]
        public List<string> FillInTheBlankAnswers { get; set; }

        [JsonPropertyName("SpellingErrors")]
        public List<string> SpellingErrors { get; set; }

        [JsonPropertyName("GrammarErrors")]
        public List<string> GrammarErrors { get; set; }

        /// <summary>
        /// Appends sections in a fixed order: math, MCQ, fill-in-the-blank, subjective text, then
        /// subjective analysis. A null or empty member adds nothing, so an object with every member
        /// unset returns an empty string. For example, MathAnswerCorrectnesses of a and b
        /// contributes its section label followed by a, a newline, b and a closing newline.
        /// </summary>
        public string Output()
        {
            string output = "";
            if (MathAnswerCorrectnesses != null
                && MathAnswerCorrectnesses.Count > 0)
            {
                output += "Math Section:\\n" + string.Join("\n", MathAnswerCorrectnesses) + "\n";
            }

            if (SelectedMCQAnswers != null
                && SelectedMCQAnswers.Count > 0)
            {
                output += "MCQ Section:\\n" + string.Join("\n", SelectedMCQAnswers) + "\n";
            }

            if (FillInTheBlankAnswers != null
               && FillInTheBlankAnswers.Count > 0)
            {
                output += "Fill In the Blanks Section:\\n" + string.Join("\n", FillInTheBlankAnswers) + "\n";
            }


            if (VerbatimTextPoint3 != null
               && VerbatimTextPoint3.Length > 0)
            {
                output += "Subjective Section:\\n" + VerbatimTextPoint3 + "\n";
            }

            if (KeyPointsAndIdeasForPoint3 != null && KeyPointsAndIdeasForPoint3.Count > 0)
            {
                output += "Subjective Section Analysis:\\n" + string.Join("\n", KeyPointsAndIdeasForPoint3) + "\n";
            }
            return output;
        }
    }
}
