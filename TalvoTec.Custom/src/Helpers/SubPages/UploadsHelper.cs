using System.Collections.ObjectModel;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Custom.Helpers.SubPages;

/// <summary>
/// Turns picked files into the upload items the attachments lists show, and stored uploads into
/// upload DTOs.
/// </summary>
public static class UploadsHelper
{
    /// <summary>
    /// Adds one picked file to the attachments list; isEditable shows its remove icon.
    /// </summary>
    public static void AddLocalItemToCollection(PickedFile pickedFile, ObservableCollection<UploadItemViewModel> uploadsCollection, bool isEditable)
    {
        uploadsCollection.Add(GetUploadItemViewModel(pickedFile, isEditable, false));
    }

    /// <summary>
    /// The pickers hand over their whole PickedFiles list each time: it is emptied here, so each
    /// file reaches the list once (a file already listed is not added again); an entry with no file
    /// (a cancelled capture) is left out.
    /// </summary>
    public static void AddFilesToAttachments(List<PickedFile> pickedFiles, ObservableCollection<UploadItemViewModel> uploadsCollection, bool isEditable)
    {
        foreach (var pickedFile in pickedFiles.Where(p => p.FileUrl != null && !uploadsCollection.Any(u => u.SourceUrl == p.FileUrl)))
        {
            AddLocalItemToCollection(pickedFile, uploadsCollection, isEditable);
        }
        pickedFiles.Clear();
    }

    /// <summary>
    /// Fills a list to choose from (the server's files): the items can be ticked, not removed.
    /// </summary>
    public static void AddFilesToAttachments(List<PickedFile> pickedFiles, ObservableCollection<UploadItemViewModel> selectionCollection)
    {
        foreach (var pickedFile in pickedFiles)
        {
            selectionCollection.Add(GetUploadItemViewModel(pickedFile, false, true));
        }
    }

    public static UploadDTO GetUploadDTO(Upload upload)
    {
        return new UploadDTO()
        {
            ModelId = upload.Id,
            Url = upload.Url,
            UploadType = upload.UploadType
        };
    }

    private static UploadItemViewModel GetUploadItemViewModel(PickedFile pickedFile, bool isEditable, bool isSelectable)
    {
        return new UploadItemViewModel()
        {
            SourceUrl = pickedFile.FileUrl,
            UploadData = pickedFile.FileBytes,
            FileLocation = pickedFile.FileLocation,
            FileStatus = pickedFile.FileStatus,
            ImageSourceIcon = GetIcon(pickedFile.FileUrl),
            IsEditable = isEditable,
            IsSelectable = isSelectable
        };
    }

    /// <summary>
    /// Pictures show themselves, recordings a microphone, anything else the attachment icon.
    /// </summary>
    private static string GetIcon(string fileUrl)
    {
        var lower = (fileUrl ?? "").ToLower();
        if (lower.EndsWith(".png") || lower.EndsWith(".jpg") || lower.EndsWith(".jpeg") || lower.EndsWith(".tiff"))
        {
            return fileUrl;
        }
        if (lower.EndsWith(".mp3") || lower.EndsWith(".wav"))
        {
            return "mic_icon.png";
        }
        return "attachment_icon.png";
    }
}
