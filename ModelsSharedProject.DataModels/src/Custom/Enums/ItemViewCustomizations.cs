/*
 * List item layouts, None = 0 through ColoredText = 8.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum ItemViewCustomizations
    {
        None,
        ImageDescriptionStatus,
        ImageDescription,
        ButtonDescription,
        ButtonDescriptionSwitch,
        ShowSwitch,
        ImageFirst,
        Grid,
        ColoredText,

        // Names the callers use for the members above.
        Default = None,
        /// <summary>
        /// These aliases add no values: they equal 1, 2, 3 and 4, the members they name.
        /// </summary>
        Image_Button_Description_CV = ImageDescriptionStatus,
        Image_Description_CV = ImageDescription,
        Button_Status = ButtonDescription,
        Description_Button_SW = ButtonDescriptionSwitch
    }
}
