namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Which kind of id a query is filtered by.
    /// </summary>
    public enum QueryUsageContext
    {
        GradeId,
        StudentId,
        TeacherId,
        ParentId,

        // Name the callers use for the member above.
        Grade = GradeId
    }
}
