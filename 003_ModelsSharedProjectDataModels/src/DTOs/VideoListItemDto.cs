using ModelsSharedProject.DataModels.ViewModels;

namespace ModelsSharedProject.DataModels.DTOs
{
    /// <summary>
    /// One tutorial video of a module, as the server lists it; the list page binds the thumbnail
    /// and title and plays VideoUrl.
    /// </summary>
    public class VideoListItemDto : BaseInfoViewModel
    {
        public string Title { get; set; }
        public string VideoUrl { get; set; }
        public string VideoThumbnailUrl { get; set; }
    }
}
