/*
 * Declares a content page whose parameterless constructor runs no setup code.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomBarCodeScanner : ContentPage
{
    public CustomBarCodeScanner()
    {
    }
}
