namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Why a student left; WrongEntry marks a record entered by mistake.
    /// </summary>
    public enum StudentExitReasons
    {
        Unknown,
        Graduating,
        Leaving,
        WrongEntry,

        // Names the callers use for the members above.
        Graduated = Graduating,
        DataEntry = WrongEntry
    }
}
