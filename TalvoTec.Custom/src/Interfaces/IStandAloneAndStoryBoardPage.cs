/*
 * Exposes a Page for display calls and an ActivityIndicator, for pages that run alone or inside a
 * storyboard.
 */
namespace TalvoTec.Custom.Interfaces;

public interface IStandAloneAndStoryBoardPage
{
    public Microsoft.Maui.Controls.Page DisplayHelper { get; set; }

    public Microsoft.Maui.Controls.ActivityIndicator ActivityIndicatorHelper { get; set; }
}
