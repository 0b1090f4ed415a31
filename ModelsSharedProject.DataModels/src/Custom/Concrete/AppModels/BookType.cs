/*
 * Distinguishes the two kinds of book: a regular book or a workbook.
 */
namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    public enum BookType
    {
        Book,
        Workbook
    }
}
