/*
 * Sends photos to the spelling-and-grammar endpoint and shows the returned text with its spelling
 * and grammar error lists in the shared HTML display page.
 */
using TalvoTec.Custom.Pages.SubPages;
using ModelsSharedProject.DataModels.DTOs.AiAPIObjetcs;
using Newtonsoft.Json;
using WebViewHtmlDisplayPage = TalvoTec.Custom.Pages.SubPages.WebViewHtmlDisplayPage;

namespace TalvoTec.Custom.Pages.AI;

public class SpellingsAndGrammarPage : VisionAnalysisPage
{
    public SpellingsAndGrammarPage()
    {
        Title = "Spelling + Grammar Analyzer";
        AIEndpoint = "VisionSpellingsAndGrammarAnalyzer";
    }

    /// <summary>
    /// The reply is parsed as a single SpellCheck. There is no fallback for other shapes.
    /// </summary>
    protected override async Task<bool> ProcessAIResponseAsync(string response)
    {
        // Deserialize the JSON response into the SpellCheck object
        var spellCheck = JsonConvert.DeserializeObject<SpellCheck>(response);

        // Display the formatted HTML and spelling check information
        WebViewHtmlDisplayPage.DisplayHtml(spellCheck.Output(), spellCheck.SpellingErrors, spellCheck.GrammarErrors, "Analyzed Text");

        // Returning true here stops the caller's "Analysis Failure" alert.
        return true;
    }
}
