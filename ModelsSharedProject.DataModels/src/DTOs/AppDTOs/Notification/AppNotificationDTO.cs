/*
 * Wraps a notification together with upload data, and separately carries a replacement cloud
 * messaging token for the current device.
 */
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Notification
{
    public class AppNotificationDTO : UploadsContainingDTO
    {
        public AppNotification Notification { get; set; }
    }
    public class UpdateCloudNotificationTokenDTO
    {
        public string NewToken { get; set; }
    }
}
