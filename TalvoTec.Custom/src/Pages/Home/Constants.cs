namespace TalvoTec.Custom.Pages.Home;

/// <summary>
/// Timing values the home pages share.
/// </summary>
public static class Constants
{
    /// <summary>
    /// Milliseconds in a second, to turn seconds into timer and delay values.
    /// </summary>
    public const int MillisecondScale = 1000;
}
