/*
 * Creates a top-level nested list view of the given depth with no parent.
 */
namespace TalvoTec.Custom.Helpers
{
    public static class UICreationHelper
    {
        public static NestedItemDataTemplate GetNestedCollectionView(int depth)
        {
            var instance = new NestedItemDataTemplate(null, depth);
            return instance;
        }
    }
}
