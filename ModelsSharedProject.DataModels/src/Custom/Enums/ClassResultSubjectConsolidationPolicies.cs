namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// How subject rows are merged when a class result is built.
    /// </summary>
    public enum ClassResultSubjectConsolidationPolicies
    {
        Standard,
        Verbatim,

        // Names the callers use for the members above.
        DisplaySubjectWeightageIrregardlessOfNumberOfAssessments = Standard,
        NoConsolidation = Verbatim,
        ReportAllSubjects = Verbatim,
    }
}
