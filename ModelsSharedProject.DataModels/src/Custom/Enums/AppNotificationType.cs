using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.Custom.Enums
{
    /// <summary>
    /// The kinds of AppNotification. A broadcast to one role is that role's name followed by
    /// Broadcast, e.g. "ParentBroadcast".
    /// </summary>
    public static class AppNotificationType
    {
        public const string Broadcast = "Broadcast";
        public const string Targeted = "Targeted";
        public const string Assignment = "Assignment";
        public const string TestReminder = "TestReminder";
        public const string AbsenceReminder = "AbsenceReminder";
        public const string PickupReminder = "PickupReminder";

        /// <summary>
        /// The kinds a user can send, as (kind, label) pairs for the send page's picker.
        /// </summary>
        public static List<Tuple<string, string>> GetSendAppNotificationTypes()
        {
            return new List<Tuple<string, string>>
            {
                Tuple.Create(Broadcast, "Everyone"),
                Tuple.Create("Parent" + Broadcast, "All Parents"),
                Tuple.Create("Teacher" + Broadcast, "All Teachers"),
                Tuple.Create(Targeted, "Selected Grades"),
            };
        }
    }
}
