namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Fixed ids of subjects that the grade rules single out, matched against Subject.LogicalId.
    /// </summary>
    public enum SubjectLogicalId
    {
        Biology = 1,
        ComputerScience = 2
    }
}
