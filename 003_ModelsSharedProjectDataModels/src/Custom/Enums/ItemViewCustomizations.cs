namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Extra display elements an item view can turn on; None adds no extras.
    /// </summary>
    public enum ItemViewCustomizations
    {
        None,
        ImageDescriptionStatus,
        ImageDescription,
        ButtonDescription,
        ButtonDescriptionSwitch
    }
}
