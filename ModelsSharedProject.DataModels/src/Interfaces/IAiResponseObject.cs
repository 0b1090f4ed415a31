/*
 * Contract for objects that produce a string output.
 */
namespace ModelsSharedProject.DataModels.Interfaces
{
    public interface IAiResponseObject
    {
        string Output();
    }
}
