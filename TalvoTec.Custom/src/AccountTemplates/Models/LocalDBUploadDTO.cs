/*
 * Local SQLite row holding one upload's URL and type, keyed to a RemoteNotificationId; the empty
 * constructor lets the ORM create instances.
 */
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Enums;
using SQLite;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Helpers;

namespace TalvoTec.Custom.AccountTemplates.Models;

public class LocalDBUploadDTO : LocalDBObject
{
    public string? Url { get; set; }

    public UploadTypes? UploadType { get; set; }

    public int RemoteNotificationId { get; set; }

    public LocalDBUploadDTO()
    {

    }
}
