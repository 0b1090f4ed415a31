/*
 * Three HTML display contracts: an entity holding column names, one giving header labels, and one
 * rendering HTML for a chosen column list.
 */
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.Interfaces
{
    public interface IHtmlDisplayEntity
    {
        List<string> HtmlColumns { get; set; }
    }

    public interface IHtmlHeaderDisplayEntity
    {
        List<string> GetHtmlHeadersForDisplay();
        /// <summary>
        /// Both labels default to null, so callers may pass none, one or two.
        /// </summary>
        void UpdateHeaderLabels(string? label1 = null, string? label2 = null);
    }


    public interface IHtmlRenderingViewModel
    {
        string GetHtmlForDisplay(List<string> HtmlColumns);
        List<string> GetHtmlHeadersForDisplay(List<string> targetColumns);
    }
}
