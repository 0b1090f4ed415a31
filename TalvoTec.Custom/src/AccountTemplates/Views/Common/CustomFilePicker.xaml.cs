/*
 * A reusable view that gathers files from the device or from a server into PickedFiles and
 * announces the result through FilesPicked. Tapping the icon either opens a location popup or,
 * when GetNewPopupPage returns null, goes straight to the platform file picker. The popup reports
 * its choice through LocationPicked. A local choice runs PerformOperation. A remote choice fetches
 * a name list from RemoteFilesEndPoint, fills remoteFileCollection and pushes an
 * UploadsSelectionPage, whose confirmation copies the selected items across. Both paths skip files
 * whose FileUrl is already in PickedFiles.
 */
using System.Collections.ObjectModel;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates.Interfaces;
using TalvoTec.Custom.AccountTemplates.Views.Common.FileLocationOptions;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Helpers.SubPages;
using TalvoTec.Custom.ViewModels;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomFilePicker : ContentView
{
    /// <summary>
    /// Endpoint queried with the signed-in user's JWT when a remote location is chosen; the answer
    /// is read as a list of path strings.
    /// </summary>
    public string RemoteFilesEndPoint { get; set; }

    public event EventHandler FilesPicked;
    string _ImageIcon;
    /// <summary>
    /// Setting the icon also reloads mainImage from that file path, so the change shows at once.
    /// </summary>
    public string ImageIcon
    {
        get
        {
            return _ImageIcon;
        }

        set
        {
            _ImageIcon = value;
            ChangeIcon(value);
        }
    }

    /// <summary>
    /// Backing list for the remote selection page; it is cleared and refilled on every remote pick,
    /// so selection flags from an earlier visit don't carry over.
    /// </summary>
    private ObservableCollection<UploadItemViewModel> remoteFileCollection = new ObservableCollection<UploadItemViewModel>();

    public List<PickedFile> PickedFiles {  get; set; } = new List<PickedFile>();

    /// <summary>
    /// The popup currently wired to LocationPicked, kept so its handler can be detached before a
    /// new popup replaces it.
    /// </summary>
    protected Page promptPage;
    public CustomFilePicker()
	{
		InitializeComponent();
    }

    /// <summary>
    /// Override point for subclasses; returning null skips the location popup and opens the local
    /// file picker directly.
    /// </summary>
    protected virtual Page GetNewPopupPage()
    {
        return new FileOptionsPickerPage();
    }

    protected async void AttachmentImage_Tapped(object sender, TappedEventArgs e)
    {
        await Animator.SpongeEffect(sender); ;

        var newPopupPage = GetNewPopupPage();
        if(newPopupPage != null)
        {
            // Detach from the previous popup so a stale page can't call back into this picker.
            if(promptPage != null)
                (promptPage as IPopupPage).LocationPicked -= LocationPickerPage_LocationPicked;

            this.promptPage = newPopupPage;
            
            (promptPage as IPopupPage).LocationPicked += LocationPickerPage_LocationPicked;
            await Shell.Current.Navigation.PushModalAsync(promptPage);

            // PushModalAsync returns once the popup is shown, so the list is emptied before a
            // location is chosen and each popup session starts fresh; the direct local path below
            // keeps earlier picks.
            this.PickedFiles.Clear();
        }

        else
        {
            await PickLocalFiles();
        }
    }

    /// <summary>
    /// The sender's string decides the path: exactly "LocalFile" opens the device picker, and any
    /// other value loads remote files.
    /// </summary>
    protected virtual async void LocationPickerPage_LocationPicked(object sender, EventArgs e)
    {
        await Shell.Current.Navigation.PopModalAsync();

        if(sender.ToString() == "LocalFile")
            await PickLocalFiles();

        else
        {
            this.remoteFileCollection.Clear();
            var response = await StaticReferences.HttpCommsObject.GetEntity<List<string>>(this.RemoteFilesEndPoint, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            // A null payload leaves the collection empty, but the selection page is still shown.
            // Each path is joined to RemoteServerUrl, e.g. "docs/a.pdf" becomes RemoteServerUrl +
            // "/docs/a.pdf".
            if(response.Object != null)
                UploadsHelper.AddFilesToAttachments(
                    response.Object.Select(file => new PickedFile() { FileUrl = StaticReferences.RemoteServerUrl + "/" + file, FileLocation = PickedFileLocation.Remote, FileStatus = PickedFileStatus.New }
                    ).ToList(), this.remoteFileCollection);

            var newPage = new UploadsSelectionPage(this.remoteFileCollection);
            
            // A fresh page is created per visit, so this subscription never stacks on an earlier
            // page.
            newPage.SelectionConfirmed += UploadsSelectionPage_SelectionConfirmed;

            await Shell.Current.Navigation.PushModalAsync(newPage);

        }
    }

    /// <summary>
    /// Copies each selected remote item into PickedFiles unless its URL is already there, then
    /// notifies and closes the page; FilesPicked fires even when nothing new was added.
    /// </summary>
    private async void UploadsSelectionPage_SelectionConfirmed(object sender, EventArgs e)
    {
        foreach(var remoteFile in remoteFileCollection.Where(r => r.IsSelected))
        {
            if (!this.PickedFiles.Any(p => p.FileUrl == remoteFile.SourceUrl))
            {
                this.PickedFiles.Add(new PickedFile()
                {
                    FileUrl = remoteFile.SourceUrl,
                    FileImageSource = ImageSource.FromUri(new Uri(remoteFile.SourceUrl)),
                    FileLocation = remoteFile.FileLocation,
                    FileStatus = remoteFile.FileStatus
                });
            }
        }

        RaiseFilePickedNotification();
        await Shell.Current.Navigation.PopModalAsync();
    }

    void ChangeIcon(string file)
    {
        mainImage.Source = ImageSource.FromFile(file);
    }

    async Task PickLocalFiles()
    {
        if (await PerformOperation())
            RaiseFilePickedNotification();
    }

    /// <summary>
    /// Raised with null EventArgs, so listeners get no data from the args and must read
    /// PickedFiles.
    /// </summary>
    protected void RaiseFilePickedNotification()
    {
        if (FilesPicked != null)
        {
            FilesPicked(this, null);
        }
    }

    /// <summary>
    /// Returns true whenever the platform picker yields a non-null result, even an empty one;
    /// PickLocalFiles raises no notification on false.
    /// </summary>
    protected virtual async Task<bool> PerformOperation()
    {

        // Shared by WinUI, Tizen and macOS, which filter by extension, while iOS uses type
        // identifiers and Android uses MIME types.
        string[] extensions = new[] { ".pdf", ".docx", ".jpg", ".png", ".pptx", ".xlsx", ".txt" };

        FilePickerFileType customFileType = new FilePickerFileType(
                new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                    { DevicePlatform.iOS, new[] { "public.jpeg", "public.png", "public.text", "com.microsoft.bmp", "com.adobe.pdf", "org.openxmlformats.wordprocessingml.document", "org.openxmlformats.presentationml.presentation", "org.openxmlformats.spreadsheetml.sheet" } },
                    { DevicePlatform.Android, new[] { "application/pdf", "image/jpeg", "image/png", "text/plain", "application/msword", "application/vnd.ms-excel", "application/vnd.openxmlformats-officedocument.wordprocessingml.document", "application/vnd.openxmlformats-officedocument.presentationml.presentation", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" } },
                    { DevicePlatform.WinUI, extensions },
                    { DevicePlatform.Tizen, extensions },
                    { DevicePlatform.macOS, extensions },
        });

        var options = new PickOptions
        {
            PickerTitle = "Please select a comic file",
            FileTypes = customFileType
        };

        // Each result tuple supplies the bytes, a path used as FileUrl and a preview image source,
        // in that order.
        var result = await App.CurrentPlatform.PickAndShowMulti(options);

        if (result != null)
        {
            foreach (var pickedFile in result)
            {
                // Deduplicating by FileUrl means picking the same file twice keeps a single entry.
                if (!this.PickedFiles.Any(p => p.FileUrl == pickedFile.Item2))
                {
                    this.PickedFiles.Add(new PickedFile()
                    {
                        FileBytes = pickedFile.Item1, FileUrl = pickedFile.Item2, FileImageSource = pickedFile.Item3,
                        FileLocation = PickedFileLocation.Local,
                        FileStatus = PickedFileStatus.New
                    });
                }
            }
            return true;
        }
        else
            return false;
    }

}
