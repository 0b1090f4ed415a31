/*
 * Upload kinds, Image = 0 through Scribble = 4.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum UploadTypes
    {
        Image,
        Document,
        AudioNote,
        VideoNote,
        Scribble
    }
}
