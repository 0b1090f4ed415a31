
/*
 * Lets a model expose a settable StartAnimation flag.
 */
namespace ModelsSharedProject.DataModels.Custom.Interfaces
{
    public interface IAnimatableModel
    {
        bool StartAnimation { get; set; }
    }
}
