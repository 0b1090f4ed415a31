/*
 * Exposes the current text of its name, percentage and position labels, in that order, as the
 * header strings for HTML output.
 */
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Interfaces;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class ClassResultHeaderView : ContentView, IHtmlHeaderDisplayEntity
{
    public ClassResultHeaderView()
    {
        InitializeComponent();
    }

    public List<string> GetHtmlHeadersForDisplay()
    {
        return new List<string>() { NameLabel.Text, PercentageLabel.Text, PositionLabel.Text };
    }

    /// <summary>
    /// Leaves the labels unchanged; both arguments are ignored.
    /// </summary>
    public void UpdateHeaderLabels(string? label1 = null, string? label2 = null)
    {
    }
}
