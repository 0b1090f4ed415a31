namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Mode under which learning content is turned on for users.
    /// </summary>
    public enum ContentControlModes
    {
        GeneralEnabling,
        AssigmentModuleCompliment
    }
}
