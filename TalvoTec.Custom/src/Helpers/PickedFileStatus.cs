namespace TalvoTec.Custom.Helpers;

/// <summary>
/// Helper enum used along side <see cref="PickedFileLocation"/> to concisely indicate the desired state of the user created file picker view
/// </summary>
public enum PickedFileStatus
{
    Existing,
    New,
    /// <summary>
    /// Removed marks a file the user took away from the picker.
    /// </summary>
    Removed
}
