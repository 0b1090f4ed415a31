/*
 * Turns the file picker into a camera button. Each operation takes one photo through the platform
 * layer, resized to the given bounds, and appends it to PickedFiles as a new local temporary file.
 */
using TalvoTec.Custom.Helpers;

namespace TalvoTec.Custom.AccountTemplates.Views.Common
{
    public class CustomCamera : CustomFilePicker
    {
        /// <summary>
        /// Passed as nullable bounds to TakePhoto; both default to 512.
        /// </summary>
        public int? ImageResizeWidth { get; set; } = 512;
        public int? ImageResizeHeight { get; set; } = 512;

        public CustomCamera()
        {
            this.mainImage.Source = ImageSource.FromFile("camera_icon.png");
        }

        protected override Page GetNewPopupPage()
        {
            return null;
        }

        /// <summary>
        /// The result is appended even when the photo yields null bytes or URL. The return value is
        /// true only when the newest entry has both.
        /// </summary>
        protected async override Task<bool> PerformOperation()
        {
            Image takenImage = new();
            var imageSource = await App.CurrentPlatform.TakePhoto(takenImage, ImageResizeWidth, ImageResizeHeight);
            this.PickedFiles.Add(new PickedFile { FileBytes = imageSource.Item1, FileUrl = imageSource.Item2, FileLocation = PickedFileLocation.LocalTemporary, FileStatus = PickedFileStatus.New });
            return this.PickedFiles.Last().FileBytes != null && this.PickedFiles.Last().FileUrl != null;
        }
    }
}
