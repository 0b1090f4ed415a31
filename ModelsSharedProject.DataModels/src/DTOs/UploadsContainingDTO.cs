/*
 * Base for models that own uploads, holding upload IDs, the URLs of removed uploads and the upload
 * records themselves; Uploads is virtual, so subclasses can override it.
 */
using ModelsSharedProject.DataModels.ViewModels;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class UploadsContainingDTO : BaseInfoViewModel
    {
        public List<int> UploadIds { get; set; }
        public List<string> RemovedUploadURLs { get; set; }
        public virtual ICollection<UploadDTO> Uploads { get; set; }
    }
}
