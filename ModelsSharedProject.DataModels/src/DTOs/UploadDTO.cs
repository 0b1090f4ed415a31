/*
 * Describes one upload by its URL, with an UploadTypes value that is nullable and so may be left
 * unset.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class UploadDTO : BaseInfoViewModel
    {
        public string Url { get; set; }

        public UploadTypes? UploadType { get; set; }
    }
}
