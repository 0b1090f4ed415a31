/*
 * Maps LostAndFoundItemType to a stored integer and back. Lost is 1 and every other value is 2.
 * Reading any integer other than 1, such as 0 or 5, gives Found.
 */
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.Custom.Helpers
{
    public static class LostAndFoundHelper
    {
        public static int GetIndexFromItemType(this LostAndFoundItemType lostAndFoundItemType)
        {
            switch (lostAndFoundItemType)
            {
                case LostAndFoundItemType.Lost:
                    {
                        return 1;
                    }
                // Any value other than Lost, Found included, maps to 2.
                default:
                    {
                        return 2;
                    }
            }
        }
        public static LostAndFoundItemType GetItemTypeFromIndex(int itemType)
        {
            switch (itemType)
            {
                case 1:
                    {
                        return LostAndFoundItemType.Lost;
                    }
                default:
                    {
                        return LostAndFoundItemType.Found;
                    }
            }
        }
    }
}
