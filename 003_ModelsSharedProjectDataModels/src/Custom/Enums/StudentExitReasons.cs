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
        WrongEntry
    }
}
