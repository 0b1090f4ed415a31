namespace TalvoTec.Custom.AccountTemplates.Views.Common.FileLocationOptions;

/// <summary>
/// Asks where the files to attach come from: this device ("LocalFile") or the files already on
/// the server ("RemoteFile"). CustomFilePicker pops the page when the choice is reported.
/// </summary>
public class FileOptionsPickerPage : CustomOptionsPickerPage
{
    protected override void Image10_Tapped(object sender, EventArgs e)
    {
        RaiseLocationPickedEvent("LocalFile");
    }

    protected override void Image11_Tapped(object sender, EventArgs e)
    {
        RaiseLocationPickedEvent("RemoteFile");
    }

    public override void InitializeButtons()
    {
        Image10.IsVisible = true;
        Image10.Source = "attachment_icon.png";
        Image10.LabelTitle = "From this\nDevice";

        Image11.IsVisible = true;
        Image11.Source = "cloud_icon.png";
        Image11.LabelTitle = "From the\nServer";
    }
}
