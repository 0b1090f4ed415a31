/*
 * How class tests are picked for results: Standard = 0 or BestOfN = 1.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum ClassTestSelectionSchemeForResults
    {
        Standard,
        BestOfN
    }
}
