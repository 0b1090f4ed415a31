namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    /// <summary>
    /// Tracks whether an SMS record has been handled yet.
    /// </summary>
    public enum SmsStatus
    {
        New,
        Processed
    }
}
