/*
 * Ad states; Active = 0, so an unset AdStatus reads as Active.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum AdStatus
    {
        Active,
        Suspended,
        Removed
    }

    
}
