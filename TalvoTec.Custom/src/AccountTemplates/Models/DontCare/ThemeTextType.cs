namespace TalvoTec.Custom.AccountTemplates.Models.DontCare;

/// <summary>
/// Known app text kinds, used for applying default values application-wide.
/// </summary>
public enum ThemeTextType
{
    Title, 
    Subtitle,
    Label, 
    Entry,
    /// <summary>
    /// Members map to text control kinds for default styling.
    /// </summary>
    Button
}
