namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// Term is shown as "Interim Result", so the label differs from the member name.
    /// </summary>
    public enum ClassResultType
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "Interim Result")]
        Term,
        [System.ComponentModel.DataAnnotations.Display(Name = "Final Result")]
        Final,

        // Name the callers use for the member above.
        Individual = Term
    }
}
