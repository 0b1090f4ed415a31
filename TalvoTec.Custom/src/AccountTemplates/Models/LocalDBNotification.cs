/*
 * Keeps a local SQLite copy of a server notification, built from an AppNotification plus a seen
 * flag.
 */
using Microsoft.Maui.Devices.Sensors;
using ModelsSharedProject.DataModels.Custom.Concrete;
using SQLite;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Helpers;

namespace TalvoTec.Custom.AccountTemplates.Models;

public class LocalDBNotification : LocalDBObject
{
    /// <summary>
    /// Server-side id, copied from AppNotification.Id.
    /// </summary>
    public int RemoteNotificationId { get; set; }

    public string UserIdFK { get; set; }

    public DateTime DateTime { get; set; }    

    public string Title { get; set; }

    public string SummaryTitle { get; set; }

    public string Description { get; set; } // Detail Description

    public string ImageUrl { get; set; }

    public bool Seen { get; set; }

    public string NotificationType { get; set; }

    public int? ModelId { get; set; }


    /// <summary>
    /// The parameterless constructor lets the SQLite ORM create objects when it reads rows.
    /// </summary>
    public LocalDBNotification() {
    }

    /// <summary>
    /// Copies the fields one by one; the server Title becomes SummaryTitle, and DetailTitle becomes
    /// Title. UserIdFK is read from the main account at construction time, so that account must
    /// already be loaded.
    /// </summary>
    public LocalDBNotification(ModelsSharedProject.DataModels.Custom.Concrete.AppNotification notification, bool seenStatus)
    {
        RemoteNotificationId = notification.Id;
        UserIdFK = StaticReferences.DataBase.MainUserInfoAccount.UserTablePK;
        DateTime = notification.DateTime;
        SummaryTitle = notification.Title;
        Title = notification.DetailTitle;
        Description = notification.DetailDescription;
        ImageUrl = notification.DetailImageUrl;
        NotificationType = notification.AppNotificationType;
        ModelId = notification.ModelId;
        Seen = seenStatus;
    }

}
