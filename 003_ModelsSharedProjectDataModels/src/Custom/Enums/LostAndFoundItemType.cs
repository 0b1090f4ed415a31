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

    public static class LostAndFoundItemTypeExtensions
    {
        /// <summary>
        /// The index the server expects for the item type, as LostAndFoundHelper.GetIndexFromItemType
        /// gives it: Lost is 1, any other type 2.
        /// </summary>
        public static int GetIndexFromItemType(this LostAndFoundItemType lostAndFoundItemType)
        {
            return Helpers.LostAndFoundHelper.GetIndexFromItemType(lostAndFoundItemType);
        }
    }
}
