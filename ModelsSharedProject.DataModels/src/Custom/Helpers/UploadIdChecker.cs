/*
 * Predicate signature taking an Upload and a model id.
 */
using ModelsSharedProject.DataModels.Custom.Concrete;

namespace ModelsSharedProject.DataModels.Custom.Helpers
{
    public delegate bool UploadIdChecker(Upload u, int modelId);
}
