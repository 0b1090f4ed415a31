/*
 * Shows text in a modal web view with listed spelling and grammar errors highlighted. DisplayHtml
 * turns the content and each error phrase into JavaScript string literals and splices them into
 * the HTML template's placeholders. It then pushes a page that loads the result as inline HTML.
 * The template's script escapes the text, wraps matches in mark elements, and writes the result
 * into the content div.
 */
using System.Text.Json;

namespace TalvoTec.Custom.Pages.SubPages;

public class WebViewHtmlDisplayPage : WebViewPage
{
	/// <summary>
	/// The parameterless base constructor runs first and builds the controls, so the title label
	/// and web view exist here.
	/// </summary>
	public WebViewHtmlDisplayPage(string html, string title = null)
	{
		mainTitleLabel.Text = title;
		mainWebView.Source = new HtmlWebViewSource { Html = html };
	}

	/// <summary>
	/// Being async void, it returns at the first await, so callers cannot wait for the page to
	/// appear.
	/// </summary>
	public static async void DisplayHtml(
		string content, List<string> spellingErrors, List<string> grammarErrors, string title)
	{
		// Serializing gives a quoted literal with quotes, backslashes and line breaks escaped,
		// ready to follow "const text =". Null content becomes an empty literal.
		var tempResultingContent = JsonSerializer.Serialize(content ?? "");
		var tempSpellingErrorString = "";
		var tempGrammarErrorString = "";
		if (spellingErrors != null && spellingErrors.Count > 0)
		{
			// Blank entries are dropped and line breaks removed. For example, ["teh", "wrod"]
			// becomes "teh","wrod" (with quotes), which fills the array brackets in the template.
			tempSpellingErrorString = string.Join(",", spellingErrors.Where(w => !string.IsNullOrEmpty(w.Trim())).Select(w => JsonSerializer.Serialize(w.Replace("\n", "").Replace("\r", ""))));
		}
		if (grammarErrors != null && grammarErrors.Count > 0)
		{
			tempGrammarErrorString = string.Join(",", grammarErrors.Where(w => !string.IsNullOrEmpty(w.Trim())).Select(w => JsonSerializer.Serialize(w.Replace("\n", "").Replace("\r", ""))));
		}

		// This is true when no entry survived the filtering. The array then gets the configured
		// delimiting value as its only entry instead of being empty.
		if (string.IsNullOrEmpty(tempSpellingErrorString?.Trim('"')))
		{
			tempSpellingErrorString = "\"" + ModelsSharedProject.AppConfig.AiInteractionDelimitingGuid + "\"";
		}
		if (string.IsNullOrEmpty(tempGrammarErrorString?.Trim('"')))
		{
			tempGrammarErrorString = "\"" + ModelsSharedProject.AppConfig.AiInteractionDelimitingGuid + "\"";
		}

		// The default encoder escapes < and > in the serialized strings, so placeholder text
		// inside the content cannot be matched by the later replacements.
		var htmlContent = WebViewHtmlDisplayPage.htmlContent
			.Replace("<sample>", tempResultingContent)
			.Replace("<spellingErrorList>", tempSpellingErrorString)
			.Replace("<grammarErrorList>", tempGrammarErrorString);

		// Pushed modally, so BackTapped closes it with PopModalAsync.
		await Shell.Current.Navigation.PushModalAsync(new WebViewHtmlDisplayPage(htmlContent, title));
	}

	/// <summary>
	/// Spelling errors match case-insensitively at word boundaries. Grammar errors match anywhere,
	/// but only in text between tags, so marks that are already inserted stay intact.
	/// </summary>
	const string htmlContent = @"<!DOCTYPE html>
<html lang=""en"">
<head>
    <meta charset=""UTF-8"">
    <meta name=""viewport"" content=""width=device-width, initial-scale=1.0"">
    <title>Spell Check Viewer</title>
    <style>
        #content {
            font-family: Arial, sans-serif;
            font-size: 16px;
            line-height: 1.6;
            padding: 10px;
            border: 1px solid #ccc;
            background-color: #fafad2;
            white-space: pre-wrap; /* Preserve spaces and line breaks */
        }
        /* Highlight styles */
        mark.spelling-error {
            background-color: #ffcccc;
            color: red;
            text-decoration: underline;
        }
        mark.grammar-error {
            background-color: #ccffcc;
            color: green;
            text-decoration: underline;
        }
    </style>
</head>
<body>
    <div id=""content""></div>

    <script>
        // Dynamic content received from .NET MAUI
        const text = <sample>;
        const spellingErrors = [<spellingErrorList>];
        const grammarErrors = [<grammarErrorList>];

        // Function to escape HTML special characters
        function escapeHTML(str) {
            return str.replace(/&/g, ""&amp;"")
                      .replace(/</g, ""&lt;"")
                      .replace(/>/g, ""&gt;"")
                      .replace(/""/g, ""&quot;"")
                      .replace(/'/g, ""&#039;"");
        }

        // Function to escape regular expression special characters
        function escapeRegExp(str) {
            return str.replace(/[.*+?^${}()|[\]\\]/g, ""\\$&"");
        }

        // Function to highlight errors
        function highlightErrors(text, spellingErrors, grammarErrors) {
            // Escape HTML to prevent injection
            text = escapeHTML(text);
            
            // Highlight spelling errors
            spellingErrors.forEach(error => {
                const escapedError = escapeHTML(error);
                const regex = new RegExp(`\\b${escapeRegExp(escapedError)}\\b`, 'gi');
                text = text.replace(regex, () => `<mark class=""spelling-error"">${escapedError}</mark>`);
            });

            // Highlight grammar errors
            grammarErrors.forEach(error => {
                const escapedError = escapeHTML(error);
                const regex = new RegExp(`(${escapeRegExp(escapedError)})`, 'gi');
                text = text.split(/(<[^>]*>)/).map(part => part.startsWith('<') ? part : part.replace(regex, () => `<mark class=""grammar-error"">${escapedError}</mark>`)).join('');
            });

            return text;
        }

        // Process text with highlighting
        const highlightedText = highlightErrors(text, spellingErrors, grammarErrors);
        document.getElementById('content').innerHTML = highlightedText;
    </script>
</body>
</html>
";

}
