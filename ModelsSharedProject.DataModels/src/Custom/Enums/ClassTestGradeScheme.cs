namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Whether class test grades are numbers or letters.
    /// </summary>
    public enum ClassTestGradeScheme
    {
        Numeric,
        Alphabetic,
        MarksRecording,

        // Names the callers use for the members above.
        GradedOutOf = Numeric,
        PercentageGraded = Numeric,
        ClassLevels = Alphabetic
    }
}
