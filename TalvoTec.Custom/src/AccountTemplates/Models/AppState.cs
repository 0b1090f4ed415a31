/*
 * Persists app-wide state as one LocalDBObject row in local SQLite. Each property is bound to a
 * generic MetaN column, so the attribute name, not the property name, must stay stable to read
 * existing rows.
 */
using System;
using SQLite;
using TalvoTec.Custom.Interfaces;
using static TalvoTec.Custom.AccountTemplates.Helpers.AppUtilities;
using TalvoTec.Custom.AccountTemplates.Helpers;

namespace TalvoTec.Custom.AccountTemplates.Models
{
    public class AppState : LocalDBObject
    {
        [Column("Meta1")]
        public bool IsLocalNotificationRegistered { set; get; }

        /// <summary>
        /// The enum is stored by its numeric value, so reordering AppPhase members changes what
        /// saved rows mean.
        /// </summary>
        [Column("Meta2")]
        public AppPhase LastAppPhase { set; get; }

        [Column("Meta3")]
        public string? TappedNotificationGroup { get; set; }

        [Column("Meta4")]
        public int? LastLoggedInUserId { get; set; }

        [Column("Meta5")]
        public int? TappedNotificationModelId { get; set; }

        [Column("Meta6")]
        public bool HasAutoStartEnableBeenOffered { get; set; }

        [Column("Meta7")]
        public string? RemoteNotificationToken { get; set; }

        /// <summary>
        /// Non-nullable, so a new object holds DateTime.MinValue until a sync time is written.
        /// </summary>
        [Column("Meta8")]
        public DateTime LastNotificationSyncDateTime { get; set; }

        [Column("Meta9")]
        public bool HasInitialRolesPageBeenCrossed { get; set; }

        [Column("Meta10")]
        public bool HasWelcomePageBeenCrossed { get; set; }

        [Column("Meta11")]
        public bool HasInitialAccountPageBeenCrossed { get; set; }

        [Column("Meta12")]
        public int? LastSentNotificationId { get; set; }
    }
}
