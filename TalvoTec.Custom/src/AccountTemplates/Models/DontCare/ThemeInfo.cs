namespace TalvoTec.Custom.AccountTemplates.Models.DontCare
{
    /// <summary>
    /// The default name is only a placeholder until set.
    /// </summary>
    public class ThemeInfo
    {
        public string ApplicationName { get; set; } = "Your App Name";


    }


    /// <summary>
    /// Used when app is running first time and is designed with fixed theme in mind that cannot changed until first use crosses.
    /// </summary>
    public class FirstUseThemeInfo : ThemeInfo
    {
    }
}
