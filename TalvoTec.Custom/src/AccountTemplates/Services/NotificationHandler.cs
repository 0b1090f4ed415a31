using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.Helpers.SubPages;
using Microsoft.Maui.Storage;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Notification;
using Newtonsoft.Json;
using Plugin.Maui.Audio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Timers;

namespace TalvoTec.Custom.AccountTemplates.Services
{
    /// <summary>
    /// Polls the server every minute for notifications, saves new ones locally with their uploads,
    /// and reports the newest sync time and id back.
    /// </summary>
    public class NotificationHandler
    {
        bool AllowLoggedInUserOnly = true;
        public static event EventHandler NewNotificationReceived;

        System.Timers.Timer _timer;


        public NotificationHandler()
        {
            SetupWinAndMacNotification();
        }

        public static async Task UpdateRemoteNotificationSeenStatus(int remoteNotificationId)
        {
            var response = await StaticReferences.HttpCommsObject!.PostEntity(
               remoteNotificationId, $"Notifications/SetSeenStatus",
               StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        }

        private async static Task UpdateLastNotificationSyncIdForUser(int lastNotificationSyncId)
        {
            var response = await StaticReferences.HttpCommsObject!.PostEntity(
              lastNotificationSyncId, $"Notifications/UpdateNotificationSyncedId",
              StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        }

        private async static Task UpdateNotificationDateTimeForUser(AppNotification notification)
        {
            if (notification == null)
            {
                return;
            }

            var response = await StaticReferences.HttpCommsObject!.PostEntity(
              notification.DateTime, $"Notifications/UpdateNotificationDateTime",
              StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        }


        /// <summary>
        /// Returns null on a non-success response; each item pairs the server's seen flag with the
        /// notification.
        /// </summary>
        private async static Task<List<Tuple<bool, AppNotification>>> GetTargetNotifications(int notificationId)
        {
            var response = await StaticReferences.HttpCommsObject!.GetEntity(
                $"Notifications/FetchTargetNotification/{notificationId}",
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            List<Tuple<bool, AppNotification>> notifications = null!;
            if (response.IsSuccessStatusCode)
            {
                var filestring = await response.Content.ReadAsStringAsync();
                notifications = JsonConvert.DeserializeObject<List<Tuple<bool, AppNotification>>>(filestring);
            }

            return notifications!;

        }

        /// <summary>
        /// Returns the new server id, or 0 on failure or a reply that is not a number; a positive
        /// id is also saved as LastSentNotificationId.
        /// </summary>
        public async static Task<int> SendNotification(AppNotificationDTO notificationDTO)
        {
            var response = await StaticReferences.HttpCommsObject!.PostEntity(notificationDTO, $"Notifications/ScheduleNotification",
                StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            int notificationId = 0;

            if (response.IsSuccessStatusCode)
            {
                String streamString = await response.Content.ReadAsStringAsync();

                if (int.TryParse(streamString, out notificationId))
                {
                    if(notificationId > 0)
                    {
                        var AppSate = StaticReferences.DataBase.MainAppState;
                        AppSate.LastSentNotificationId = notificationId;
                        await StaticReferences.DataBase.UpdateAppStateLocallyAsync(AppSate);
                    }

                    return notificationId;
                }


            }

            return notificationId;
        }


        #region Mac_and_Win_Ops
        async void SetupWinAndMacNotification()
        {
            // The timer fires on a thread-pool thread and never stops; a sync slower than a minute
            // can overlap the next one.
            _timer = new System.Timers.Timer(60000); // 60,000 milliseconds = 1 minute
            _timer.Elapsed += async (sender, e) =>
            {
                // "-1" is passed as the id on each timed sync, with sound enabled.
                try
                {
                    await SyncNotificationsFromServer("-1", false);
                }
                catch (Exception)
                {
                    // A failed sync is retried on the next tick.
                }
            };
            _timer.Start();

            var AppSate = DataBase.MainAppState;
            AppSate.IsLocalNotificationRegistered = true;
            await DataBase.UpdateAppStateLocallyAsync(AppSate);
        }
        #endregion Mac_and_Win_Ops

        /// <summary>
        /// Captured once when the type first loads, so StaticReferences.DataBase must already be
        /// set by then.
        /// </summary>
        private static LocalDataBase DataBase = StaticReferences.DataBase;
        /// <summary>
        /// Guards against the same id being handled twice while a sync is in progress; it is
        /// cleared at the end of every sync, so it does not last between syncs.
        /// </summary>
        private static List<int> notificationsInProgressIds = new List<int>();

        public async static Task SyncNotificationsFromServer(String? appNotificationId = null, bool handleSilently = true)
        {
            if(appNotificationId == null)
            {
                return;
            }
            if (int.TryParse(appNotificationId, out var notificationId) == false)
            {
                return;
            }


            
            var notificationInformation = await GetTargetNotifications(notificationId);

            if (notificationInformation != null)
            {
                int notificationNo = 1;

                foreach (Tuple<bool, AppNotification> NotificationInfo in notificationInformation)
                {
                    var seenStatus = NotificationInfo.Item1;
                    var notification = NotificationInfo.Item2;

                    // A notification this device sent itself is stored as unseen.
                    if(StaticReferences.DataBase.MainAppState.LastSentNotificationId == notification.Id)
                    {
                        seenStatus = false;
                    }

                    if (!notificationsInProgressIds.Contains(notification.Id))
                    {
                        notificationsInProgressIds.Add(notification.Id);

                        //First see if the server has a new notification which is not in the local notification DB, then if there include it in the schedule, else the schedule for it is already there for it
                        if (StaticReferences.DataBase.IsNewNotification(notification.Id))
                        {
#if WINDOWS
                            if (!handleSilently)
                            {
                                var audioManager = AudioManager.Current;
                                // The sound plays once per new notification, with a one-second
                                // pause so sounds for several notifications don't overlap.
                                var audioStream = await FileSystem.OpenAppPackageFileAsync("notification_sound.mp3");
                                using var audioPlayer = audioManager.CreatePlayer(audioStream);
                                audioPlayer.Play();
                                await Task.Delay(1000);
                            }
#endif


                            //PickupReminder will be not be shwon on the grid (but to the user when paging in).
                            //So if he takes too long he will simply be abel to click the RedAlert button to send the reminder again
                            if (notification.AppNotificationType != AppNotificationType.PickupReminder)
                            {

                                LocalDBNotification localDBNotification = new LocalDBNotification(notification, seenStatus: seenStatus);
                                
                                // Not awaited, so the uploads below can be inserted before the
                                // notification row itself.
                                StaticReferences.DataBase.SaveOrUpdateAsync(localDBNotification);

                                if (notification.Uploads != null)
                                {
                                    List<ModelsSharedProject.DataModels.DTOs.UploadDTO> uploadDTOs = notification.Uploads.Select(u => {
                                        return UploadsHelper.GetUploadDTO(u);
                                    }).ToList();

                                    await StaticReferences.DataBase.AddUploadsForNotificationAsync(localDBNotification, uploadDTOs);

                                }


                                if (NewNotificationReceived != null)
                                {
                                    NewNotificationReceived.Invoke(null, null!);
                                }

                                notificationNo++;
                            }
                        }
                    }
                }


                // Reports the newest DateTime and the highest id, which can come from different
                // notifications. Both are reported even when nothing new was stored.
                if (notificationInformation.Count > 0)
                {
                    await UpdateNotificationDateTimeForUser(
                    notificationInformation.Select(nn=>nn.Item2).OrderBy(n => n.DateTime).Last()
                    );

                    await UpdateLastNotificationSyncIdForUser(
                    notificationInformation.Select(nn => nn.Item2.Id).OrderBy(n => n).Last()   
                    );
                }


            }



            // Set even when the fetch fails or the id is invalid? No: invalid ids return early,
            // but a failed fetch still records a sync time.
            var AppSate = StaticReferences.DataBase.MainAppState;
            AppSate.LastNotificationSyncDateTime = DateTime.Now;
            await StaticReferences.DataBase.UpdateAppStateLocallyAsync(AppSate);

            notificationsInProgressIds.Clear();

        }


    }
}
