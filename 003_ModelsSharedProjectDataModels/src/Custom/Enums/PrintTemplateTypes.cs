namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Print layout to use; NoTemplate prints with no layout.
    /// </summary>
    public enum PrintTemplateTypes
    {
        NoTemplate,
        StudentResult,
        ClassResult,
        Simple
    }
}
