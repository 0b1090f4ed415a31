using TalvoTec.Custom.Pages.SubPages;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs.AiAPIObjetcs;
using Newtonsoft.Json;

namespace TalvoTec.Custom.Pages.AI;

/// <summary>
/// Vision page that sends uploaded photos to the exam analyzer endpoint and shows the marked result
/// as HTML.
/// </summary>
public class ExamCheckerPage : VisionAnalysisPage
{
    public ExamCheckerPage()
    {
        Title = "Exam Analyzer";
        AIEndpoint = "VisionChatExamAnalyzer";
    }

    /// <summary>
    /// Accepts either a single exam analysis object or a list of them, one per page; returns false
    /// only when neither shape deserializes.
    /// </summary>
    protected override async Task<bool> ProcessAIResponseAsync(string response)
    {
        try
        {
            // Deserialize the JSON response into the ExamAnalysis object
            var examAnalysis = JsonConvert.DeserializeObject<ExamAnalysis>(response);

            // Display the formatted HTML and spelling check information
            WebViewHtmlDisplayPage.DisplayHtml(examAnalysis.Output(), examAnalysis.SpellingErrors, examAnalysis.GrammarErrors, "Exam Analysis");

            return true;
        }
        catch (Exception ex)
        {
            // try to see if it contains a list if examAnalysis
            try
            {
                // Reached when the response is not a single object, such as a JSON array holding
                // one analysis per uploaded page.
                var examAnalysisList = JsonConvert.DeserializeObject<List<ExamAnalysis>>(response);
                // generate a stringified output by combining the output of each examAnalysis
                var pageNum = 1;
                // pageNum is captured and incremented inside the lambda, so three analyses are
                // headed "Page: 1", "Page: 2" and "Page: 3" in list order.
                var stringifiedOutput = string.Join("\n", examAnalysisList.Select(e => $"Page: {pageNum++}" + "\n" + e.Output()));

                var spellingErrors = new List<string>();
                foreach (var examAnalysis in examAnalysisList)
                {
                    // Pages with a null or empty error list are skipped, so one clean page does
                    // not break the merge.
                    if(examAnalysis.SpellingErrors != null && examAnalysis.SpellingErrors.Count > 0)
                        spellingErrors.AddRange(examAnalysis.SpellingErrors);
                }

                var grammarErrors = new List<string>();
                foreach (var examAnalysis in examAnalysisList)
                {
                    if (examAnalysis.GrammarErrors != null && examAnalysis.GrammarErrors.Count > 0)
                        grammarErrors.AddRange(examAnalysis.GrammarErrors);
                }

                // Display the formatted HTML and spelling check information
                WebViewHtmlDisplayPage.DisplayHtml(stringifiedOutput, spellingErrors.Distinct().ToList(), grammarErrors.Distinct().ToList(), "Exam Analysis");

                return true;
            }
            catch (Exception ex2)
            {
                // Returning false makes the caller show its "Analysis Failure" alert.
                return false;
            }
        }
    }
}
