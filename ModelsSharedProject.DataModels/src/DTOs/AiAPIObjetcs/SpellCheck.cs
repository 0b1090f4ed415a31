/*
 * Holds corrected text with spelling and grammar error lists; Output returns Text alone, so the
 * two lists never reach the rendered string.
 */
using ModelsSharedProject.DataModels.Interfaces;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AiAPIObjetcs
{
    public class SpellCheck : IAiResponseObject
    {
        public string Text { get; set; }
        public List<string> SpellingErrors { get; set; }
        public List<string> GrammarErrors { get; set; }

        public string Output()
        {
            return Text;
        }
    }
}
