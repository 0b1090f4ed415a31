namespace TalvoTec.Custom.AccountTemplates.Views.Common;

/// <summary>
/// The icon images of the record screens' back, edit/discard and delete actions; taps come from
/// the gesture recognizers the pages attach.
/// </summary>
public class CustomCrudImage : Image
{
    public CustomCrudImage()
    {
        HeightRequest = 40;
        WidthRequest = 40;
    }
}
