using ModelsSharedProject.DataModels.ViewModels;

namespace ModelsSharedProject.DataModels.DTOs
{
    /// <summary>
    /// One tutorial video of an app module ("Users/GetMultipleTutorialLinks/{id}"), listed by
    /// VideoListPage and played by VideoPlayPage.
    /// </summary>
    public class VideoListItemDto : BaseInfoViewModel
    {
        public string Title { get; set; }
        public string VideoUrl { get; set; }
        public string VideoThumbnailUrl { get; set; }
    }
}
