namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Whether a lost-and-found post reports a lost item or a found one.
    /// </summary>
    public enum LostAndFoundItemType
    {
        Lost,
        Found,

        // Names the callers use for the member above.
        LostItem = Lost,
        Missing = Lost
    }

}
