namespace TalvoTec.Custom.Helpers;

/// <summary>
/// Helper enum used along side <see cref="PickedFileStatus"/> to concisely indicate the desired state of the user created file picker view
/// </summary>
public enum PickedFileLocation
{
    Local,
    LocalTemporary,
    /// <summary>
    /// Remote means the file is on the server, not on the device.
    /// </summary>
    Remote
}
