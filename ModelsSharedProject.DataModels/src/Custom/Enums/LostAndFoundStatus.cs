namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Progress of a lost-and-found post, from Open to Resolved.
    /// </summary>
    public enum LostAndFoundStatus
    {
        Open,
        Claimed,
        Disputed,
        Resolved,
        EnRoute,
        Arrived,
        UnderReview,
        Approved,
        Invalid,

        // Names the callers use for the members above.
        PendingApproval = Open,
        ClaimSubmitted = Claimed,
        Returned = Resolved
    }
}
