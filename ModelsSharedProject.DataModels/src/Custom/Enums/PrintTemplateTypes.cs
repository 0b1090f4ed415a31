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
        Simple,
        PrintResultTemplateForSelected,
        StudentStudybook,

        // Names the callers use for the members above.
        Default = NoTemplate,
        PrintResultTemplateForIndividual = StudentResult,
        PrintResultTemplateForAll = ClassResult
    }
}
