namespace TalvoTec.Custom.AccountTemplates.Views.Common;

/// <summary>
/// Common base of the app's composite XAML views (list, navigation panel, photo taker).
/// </summary>
public class CustomCommonView : ContentView
{
}
