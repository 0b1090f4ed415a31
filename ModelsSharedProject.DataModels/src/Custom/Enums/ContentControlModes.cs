namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Mode under which learning content is turned on for users.
    /// </summary>
    public enum ContentControlModes
    {
        GeneralEnabling,
        AssigmentModuleCompliment,

        // Names the callers use for the members above.
        AddFromApp = GeneralEnabling,
        Assignment = AssigmentModuleCompliment,
        SelectedAssignment_QuestionCreator = AssigmentModuleCompliment
    }
}
