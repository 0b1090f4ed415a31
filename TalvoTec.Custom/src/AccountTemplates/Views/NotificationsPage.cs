/*
 * Shows the newest locally stored notifications, up to 30, and deletes older ones from the local
 * database. Every page instance binds to one static collection. The static LoadNotifications
 * rebuilds that collection from the database, newest first, and wraps each record in a view model
 * whose new and read flags come from its Seen value. Two tap handlers ask for confirmation. One
 * deletes every notification. The other marks the displayed ones as read, both on the server and
 * locally. Each then passes false to the shell's notification icon update.
 */
using TalvoTec.Custom.AccountTemplates.Models;
using TalvoTec.Custom.AccountTemplates.Services;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using ModelsSharedProject.DataModels.Custom.Helpers;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.AccountTemplates.Views;

public partial class NotificationsPage : ContentPage
{
    /// <summary>
    /// Static so that the static LoadNotifications can fill it whether or not a page exists, and so
    /// that every page instance shows the same list.
    /// </summary>
    public static ObservableCollection<ListInfoAppViewModel> LocalDBNotificationCollection = new ObservableCollection<ListInfoAppViewModel>();

    public NotificationsPage()
    {
        InitializeComponent();

        // set ItemsSource and such
        mainNotificationsCustomListView.ItemsSource = LocalDBNotificationCollection;
        mainNotificationsCustomListView.DataTemplate = "NotificationDataTemplate";

        LocalDBNotificationCollection.CollectionChanged += LocalDBNotificationCollection_CollectionChanged;
    }

    private void LocalDBNotificationCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
    }

    #region Event Handlers

    /// <summary>
    /// Limits how many notifications are shown and also how many are kept in the local database.
    /// Anything past this index in newest-first order gets deleted.
    /// </summary>
    private static int NotificationHistorySize = 30;

    public static async Task LoadNotifications()
    {
        await Task.Delay(10);

        // Sorting ascending by DateTime and then reversing puts the newest first, which is what
        // makes Take and the index loop below keep the most recent records.
        var relevantLocalDbNotifications = (StaticReferences.DataBase.LocalDBNotifications.OrderBy(x => x.DateTime)).Reverse().ToList();
        // With 45 stored records, the 30 newest become list items.
        var listInfoVmList = relevantLocalDbNotifications.Take(NotificationHistorySize).Select(x =>
        {
            var notVM = new NotificationViewModel()
            {
                ModelId = x.Id,
                Notification = x,
                IsNewNotification = !x.Seen,
                IsReadNotification = x.Seen
            };

            return new ListInfoAppViewModel()
            {
                Model = notVM
            };
        }).ToList();

        AppHelper.RefreshCollection(LocalDBNotificationCollection, listInfoVmList);

        // Trimming runs after the display is refreshed. With 45 records, indices 30 to 44, the 15
        // oldest, are removed from the local database one at a time.
        if (relevantLocalDbNotifications.Count > NotificationHistorySize)
        {
            for (int i = NotificationHistorySize; i < relevantLocalDbNotifications.Count; i++)
            {
                // remove now, we've loaded more than 30 to display
                await StaticReferences.DataBase.RemoveLocalDBNotificationsAsync(relevantLocalDbNotifications[i]);
            }
        }
    }
    
    private void mainCustomListView_Tapped(object sender, EventArgs e)
    {

    }

    private async void DeleteAllNotificationsTapped(object sender, TappedEventArgs e)
    {
        var localDbNotifications = StaticReferences.DataBase.LocalDBNotifications;

        // With nothing stored, no confirmation dialog is shown.
        if (localDbNotifications.Count == 0) return;

        var response = await DisplayAlert("Delete All", "Delete all notifications?", "yes", "no");
        if (response)
        {
            foreach (var item in localDbNotifications)
            {
                // delete all notification from local db
                await StaticReferences.DataBase.RemoveLocalDBNotificationsAsync(item);
            }

            // The displayed list is emptied directly instead of being reloaded from the database.
            LocalDBNotificationCollection.Clear();
            StaticReferences.MainAppShell.UpdateNotificationIcon(false);
        }
    }

    private async void MarkAllNotificationsAsReadTapped(object sender, TappedEventArgs e)
    {
        var localDbNotifications = StaticReferences.DataBase.LocalDBNotifications;

        // All returns true for an empty set, so with no notifications, or only seen ones, no
        // dialog appears.
        if (localDbNotifications.All(ll => ll.Seen == true)) return;

        var response = await DisplayAlert("Notification Status", "Mark all notifications as Read?", "yes", "no");
        if (response)
        {
            // Only items in the displayed collection are visited, so stored records that are not
            // displayed keep their Seen value.
            foreach (var item in LocalDBNotificationCollection.Select(l => l.Model as NotificationViewModel))
            {
                item.IsReadNotification = true;
                item.IsNewNotification = false;

                var targetlocalNotification = localDbNotifications.Where(ll => ll.Id == item.Notification.Id).FirstOrDefault();
                // An item with no matching database record only has its view flags changed, and no
                // server or database call is made.
                if (targetlocalNotification != null)
                {
                    targetlocalNotification.Seen = true;

                    // telling the server this notification has been seen
                    await NotificationHandler.UpdateRemoteNotificationSeenStatus(item.Notification.RemoteNotificationId);

                    // The local save happens only after the server update call has completed.
                    await StaticReferences.DataBase.UpdateLocalDBNotificationsAsync(targetlocalNotification);
                }
            }
            StaticReferences.MainAppShell.UpdateNotificationIcon(false);
        }
    }

    #endregion

}
