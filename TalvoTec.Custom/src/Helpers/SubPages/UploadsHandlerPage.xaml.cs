using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Pages.General;
using TalvoTec.Custom.ViewModels;
using System.Collections.ObjectModel;
using Microsoft.Maui.ApplicationModel;

using Application = Microsoft.Maui.Controls.Application;

namespace TalvoTec.Custom.Helpers.SubPages;
public partial class UploadsHandlerPage : ContentPage
{
    /// <summary>
    /// Rebound to the caller's collection in the constructor, so removals made here are seen by
    /// whoever passed the collection in.
    /// </summary>
    ObservableCollection<UploadItemViewModel> _uploadsCollection = [];

    public UploadsHandlerPage(ObservableCollection<UploadItemViewModel> uploadsCollection)
    {
        InitializeComponent();

        UploadsCollectionView.ItemsSource = uploadsCollection;

        // Kept as the same instance that is bound as ItemsSource, so removing an item here also
        // removes its row from the list.
        _uploadsCollection = uploadsCollection;
        SubscribeToItemRemovedEvent();

        BackArrow.IsVisible = true;
    }

    /// <summary>
    /// Handlers are attached only to the items present at construction; items added to the
    /// collection later raise UploadItemRemoved without this page reacting.
    /// </summary>
    protected void SubscribeToItemRemovedEvent()
    {
        foreach (UploadItemViewModel item in _uploadsCollection)
        {
            item.UploadItemRemoved += UploadItemRemoved;
        }
    }

    void UploadItemRemoved(object sender, EventArgs e)
    {
        RemoveAttachment(sender as UploadItemViewModel);
    }

    protected void RemoveItemImage_Tapped(object sender, TappedEventArgs e)
    {
        var _self = (sender as CustomImage).AttachedViewModel as UploadItemViewModel;
        RemoveAttachment(_self);
    }

    /// <summary>
    /// A LocalTemporary file is deleted from disk before the item leaves the list, so after removal
    /// it can no longer be opened.
    /// </summary>
    void RemoveAttachment(UploadItemViewModel vm)
    {
        if (vm.FileLocation == PickedFileLocation.LocalTemporary)
        {
            File.Delete(vm.SourceUrl);
        }

        // The Contains check makes a second removal of the same item a no-op, for example when
        // both the trash icon and UploadItemRemoved fire for it.
        if (_uploadsCollection.Contains(vm))
        {
            _uploadsCollection.Remove(vm);
        }
    }

    protected async void BackImageTapped(object sender, TappedEventArgs e)
    {
        // Pops modally only when this page is on the modal stack; otherwise it pops from the
        // regular navigation stack.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            // pages as modals for iOS and newer Android
            await Shell.Current.Navigation.PopModalAsync();
        }

        else
        {
            await Shell.Current.Navigation.PopAsync();
        }
    }

    async Task<string> DownloadFile(string url)
    {
        // The local name is built from the URL's last path segment, so two URLs ending in the same
        // file name write to the same local file.
        string destinationFilePath = App.CurrentPlatform.GetLocalFilePath(Path.GetFileName(url));

        string destinationFileName = Path.GetFileName(destinationFilePath);
        string destinationFolder = Path.GetDirectoryName(destinationFilePath);

        using (HttpClient client = new HttpClient())
        {
            using (HttpResponseMessage response = await client.GetAsync(url))
            {
                using (Stream streamToReadFrom = await response.Content.ReadAsStreamAsync())
                {
                    // If destination directory doesn't exist, create it
                    if (!Directory.Exists(destinationFolder))
                    {
                        Directory.CreateDirectory(destinationFolder);
                    }

                    string destinationFile = Path.Combine(destinationFolder, destinationFileName);

                    // Copy the contents to the local file
                    using (FileStream outputFileStream = new FileStream(destinationFile, FileMode.Create))
                    {
                        await streamToReadFrom.CopyToAsync(outputFileStream);
                    }
                }
            }
        }

        return destinationFilePath;
    }

    protected async void Prompt(UploadItemViewModel vm, string fullFilePath)
    {
        if (vm.IsAudioFile)
        {
            vm.PrepareRecordingModel(fullFilePath);
        }
        else
        {
            await OpenFileBasedOnType(fullFilePath);
        }
    }

    /// <summary>
    /// The file is launched whatever permission status the request ends with.
    /// </summary>
    public static async Task OpenFileBasedOnType(string fullFilePath, string title = "Open attachment")
    {
#if WINDOWS
        var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();

        // if not authorized, request authorization
        if (status != PermissionStatus.Granted)
            await Permissions.RequestAsync<Permissions.StorageRead>();

        status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
#endif

        await Launcher.Default.OpenAsync(new OpenFileRequest(title, new ReadOnlyFile(fullFilePath)));
    }

    protected async void DownloadAndPrompt(UploadItemViewModel vm)
    {
        var localPath = await DownloadFile(vm.SourceUrl);
        Prompt(vm, localPath);
    }

    protected void LocalFilePrompt(UploadItemViewModel vm)
    {
        Prompt(vm, vm.SourceUrl);
    }

    protected async void CollectionItemTapped(object sender, TappedEventArgs e)
    {
        var tempSender = sender as CustomGrid;
        var vm = tempSender.AttachedListAppViewModel as UploadItemViewModel;

        string sourceUrl = vm.SourceUrl;

        try
        {
            // The extension check ignores case, so "PHOTO.JPG" also opens in the image viewer;
            // .jpeg and .gif files are not matched here.
            if (sourceUrl.ToLower().EndsWith(".png") ||
               sourceUrl.ToLower().EndsWith(".jpg") ||
               sourceUrl.ToLower().EndsWith(".tiff"))
            {
                await Shell.Current.Navigation.PushModalAsync(new FlexibleUIPopupPage(vm.SourceUrl, typeof(Image)));
            }

            else if (vm.FileLocation == PickedFileLocation.Remote && GetType() == typeof(UploadsHandlerPage))
            {
                var localPath = await DownloadFile(vm.SourceUrl);
                Prompt(vm, localPath);
            }

            else if (vm.FileLocation == PickedFileLocation.Local || vm.FileLocation == PickedFileLocation.LocalTemporary)
            {
                LocalFilePrompt(vm);
            }
        }

        catch (Exception err)
        {
            await OpenFileInDefaultBrowserAsync(vm.SourceUrl, BrowserLaunchMode.SystemPreferred);
        }
    }

    public static async Task OpenFileInDefaultBrowserAsync(string sourceUrl, BrowserLaunchMode mode = BrowserLaunchMode.SystemPreferred)
    {
        // A SourceUrl that is not an absolute URI throws here, and the exception is swallowed, so
        // nothing opens.
        try
        {
            Uri uri = new Uri(sourceUrl);
            await Browser.Default.OpenAsync(uri, mode);
        }

        catch (Exception ex)
        {
            
        }
    }

    protected virtual async void ConfirmationButtonClicked(object sender, EventArgs e)
    {
        // intentionally blank, overridden by children pages
    }

    protected override bool OnBackButtonPressed()
    {
        return base.OnBackButtonPressed();
    }
}
