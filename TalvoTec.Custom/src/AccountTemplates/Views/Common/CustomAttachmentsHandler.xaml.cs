/*
 * Keeps a list of upload view models for an attachment control and swaps its icon between empty
 * and filled as that list changes. It also records removed items that already existed on the
 * server. Existing uploads come in as remote files through InitializeAttachmentsView, and new
 * files arrive through the AddFile methods. Tapping the icon opens a modal page that is given the
 * same collection instance. UploadAllAttachments posts new local files as streamed uploads,
 * registers new remote files, and returns the ids the server sends back. IsReadOnly should be set
 * before files are added, because it is read when each file is added and again when uploading.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Helpers.SubPages;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.DTOs;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Net.Http;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public class CustomAttachmentImage : Image
{
    public CustomAttachmentImage()
    {

    }
}

public partial class CustomAttachmentsHandler : ContentView
{
    /// <summary>
    /// When true, items are added with the helper flag set to false, and UploadAllAttachments
    /// returns null instead of a list.
    /// </summary>
    public bool IsReadOnly { get; set; }
    
    /// <summary>
    /// The same instance is passed to UploadsHandlerPage, so any change made on that page still
    /// runs this control's CollectionChanged handler.
    /// </summary>
    public ObservableCollection<UploadItemViewModel> UploadsCollection { get; set; } = new ObservableCollection<UploadItemViewModel>();

    /// <summary>
    /// Holds only removed items whose FileStatus was Existing, since new items that are removed
    /// have nothing on the server to account for. Nothing in this class clears it.
    /// </summary>
    public List<UploadItemViewModel> RemovedItems { get; set; } = new List<UploadItemViewModel>();

    public CustomAttachmentsHandler()
    {
        InitializeComponent();

        UploadsCollection.CollectionChanged += UploadsCollection_CollectionChanged;
    }

    private void UploadsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Runs on every kind of change, so the icon always matches the current count, including
        // after adds made by the helper.
        if (UploadsCollection.Count == 0)
        {
            mainImage.Source = ImageSource.FromFile("attachment_empty_icon.png");
        }
        else
        {
            mainImage.Source = ImageSource.FromFile("attachment_icon.png");
        }

        // Only Remove actions are inspected. Clear raises Reset with no OldItems, and Replace is
        // not checked, so items dropped those ways are not recorded.
        if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            foreach (UploadItemViewModel item in e.OldItems.Cast<UploadItemViewModel>())
            {
                if (item.FileStatus == PickedFileStatus.Existing)
                {
                    RemovedItems.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Takes the existing uploads to prepopulate the Uploads Collection
    /// </summary>
    /// <param name="Uploads"></param>
    public void InitializeAttachmentsView(ICollection<UploadDTO> Uploads)
    {
        // A null or empty input leaves the collection as it is. Earlier items are not cleared, so
        // calling this twice appends the uploads again.
        if (Uploads != null && Uploads.Count > 0)
        {
            // Each relative DTO Url is joined to the server base with a slash, e.g. base R and Url
            // "docs/a.pdf" give "R/docs/a.pdf". These items are marked Existing and Remote, so
            // they are never uploaded again.
            List<PickedFile> ExistingUploads =
                Uploads.Select(u => new PickedFile()
                                    {
                                        FileUrl = StaticReferences.RemoteServerUrl + "/" + u.Url,
                                        FileStatus = PickedFileStatus.Existing,
                                        FileLocation = PickedFileLocation.Remote
                                    })
                       .ToList();
            
            AddFilesToAttachments(ExistingUploads);
        }
    }

    /// <summary>
    /// Pops whichever modal page is on top of the shell's navigation stack.
    /// </summary>
    private async void Button_Clicked(object sender, EventArgs e)
    {
        //Close the upload page
        await Shell.Current.Navigation.PopModalAsync();
    }

    /// <summary>
    /// Opens the Upload Display Page
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void AttachmentImage_Tapped(object sender, TappedEventArgs e)
    {
        // With no attachments, an alert is shown and the animation and navigation are skipped.
        if (UploadsCollection.Count == 0)
        {
            await StaticReferences.MainAppShell.DisplayAlert("No Attachments", "There are no attachments issued", "Ok");  
            return;
        }
        
        await Animator.SpongeEffect(sender);

        //navigate to an upload handler page to handle the file uploads
        await Shell.Current.Navigation.PushModalAsync(
            new UploadsHandlerPage(UploadsCollection));
    }

    public void AddFileToAttachments(PickedFile pickedFile)
    {
        UploadsHelper.AddLocalItemToCollection(pickedFile, UploadsCollection, !IsReadOnly);
    }

    public void AddFilesToAttachments(List<PickedFile> pickedFiles)
    {
        UploadsHelper.AddFilesToAttachments(pickedFiles, UploadsCollection, !IsReadOnly);
    }

    /// <summary>
    /// Uploads the attachments to the host server. The destination subFolder specifies where 
    /// the upload files will be saved.
    /// 
    /// This function has 2 uses
    /// -  Uploads new local attachments into a location
    /// -  Registers new uploads that refer to files already on the host server
    /// 
    /// </summary>
    /// <param name="destSubFolder"></param>
    /// <returns>List passback with all the upload ids successfully registered</returns>
    public async Task<List<int>> UploadAttachments(string destSubFolder)
    {
        return await UploadAllAttachments(destSubFolder);
    }
    
    public async Task<List<int>> UploadAllAttachments(string destSubFolder)
    {
        // Read-only mode returns null rather than an empty list, so callers must check for null.
        if (IsReadOnly)
        {
            return null;
        }

        // Ids are added in order: local uploads first, then remote registrations. Failed requests
        // are skipped without error, so the list can be shorter than the number of new items.
        List<int> uploadIds = new List<int>();

        //1. Upload New Files
        foreach (UploadItemViewModel uploadItem in UploadsCollection.Where(u => (u.FileLocation == PickedFileLocation.Local || 
                                                                                u.FileLocation == PickedFileLocation.LocalTemporary) && 
                                                                                u.FileStatus == PickedFileStatus.New))
        {
            // Only New items stored Local or LocalTemporary are posted here. Each one sends
            // UploadData under its DisplayName, with the destination sub folder and the user's
            // JWT.
            HttpResponseMessage uploadResults =
                await StaticReferences.HttpCommsObject.PostFile(uploadItem.DisplayName,
                                                                uploadItem.UploadData,
                                                                "Helper/StreamedFileUpload",
                                                                destSubFolder,
                                                                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            
            if (uploadResults.IsSuccessStatusCode)
            {
                string Results = await uploadResults.Content.ReadAsStringAsync();

                // The response body must be a plain integer id. Convert.ToInt32 throws if it is
                // not, which stops the remaining uploads.
                uploadIds.Add(Convert.ToInt32(Results));
                
                // Temporary files, such as audio recordings, are deleted only after a successful
                // upload. A failed upload leaves the file on disk.
                if (uploadItem.FileLocation == PickedFileLocation.LocalTemporary)
                {
                    File.Delete(uploadItem.SourceUrl);
                }
            }
        }
        
        //2. Register New File On Remote
        foreach (UploadItemViewModel uploadItem in UploadsCollection.Where(u => u.FileLocation == PickedFileLocation.Remote && 
                                                                                u.FileStatus == PickedFileStatus.New))
        {
            // Only the SourceUrl is sent, so the server registers a record for the file already
            // held there and returns its id.
            UploadDTO uploadDto = new UploadDTO()
                                  {
                                      Url = uploadItem.SourceUrl
                                  };
            
            HttpResponseMessage uploadResults =
                await StaticReferences.HttpCommsObject.PostEntity(uploadDto, "Helper/RegisterUploadWithExistingFile",
                                                                  StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            
            if (uploadResults.IsSuccessStatusCode)
            {
                string Results = await uploadResults.Content.ReadAsStringAsync();

                uploadIds.Add(Convert.ToInt32(Results));
            }
        }

        return uploadIds;
    }
}
