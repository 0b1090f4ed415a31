using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.ViewModels.Attachments
{
    /// <summary>
    /// A recording made on the recorder page, listed until the recordings are attached.
    /// </summary>
    public class RecordingInfo : BaseInfoViewModel
    {
        public RecordingViewModel RecordingViewModel { get; set; }
    }
}
