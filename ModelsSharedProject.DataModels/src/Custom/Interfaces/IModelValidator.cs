/*
 * Contract for models that report their own validity as a bool.
 */
namespace ModelsSharedProject.DataModels.Custom.Interfaces
{
    public interface IModelValidator
    {
        bool IsModelValid();
    }
}
