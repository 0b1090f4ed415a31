namespace TalvoTec.Custom.Helpers;

/// <summary>
/// A file chosen in a file picker (local, temporary or on the server), with its bytes when local
/// and where it is and whether it is new, kept or removed.
/// </summary>
public class PickedFile
{
    public byte[] FileBytes { get; set; }

    public string FileUrl { get; set; }

    public ImageSource FileImageSource { get; set; }

    public PickedFileLocation FileLocation { get; set; }

    public PickedFileStatus FileStatus { get; set; }
}
