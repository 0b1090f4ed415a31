/*
 * Wraps one stored notification as a list row. A tap marks the notification seen both locally and
 * remotely, refreshes the shell's notification icon, and then opens either the assignment display
 * or a detail page. A swipe asks for confirmation, deletes the notification from the local
 * database, reloads the list and refreshes the icon. IsNewNotification drives bold text and a
 * highlighted background. Notification must be set before the dates are read or either command
 * runs.
 */
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;
using System.Linq;
using System.Windows.Input;
using TalvoTec.Custom.AccountTemplates.Services;
using TalvoTec.Custom.AccountTemplates.Views;
using TalvoTec.Custom.Pages.Registration;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;

namespace TalvoTec.Custom.AccountTemplates.ViewModels;

public class NotificationViewModel: BaseInfoViewModel
{
    private bool _IsNewNotification = false;
    private bool _IsReadNotification = false;
    private bool _RunActivityIndicator;
    public bool IsNewNotification { get => _IsNewNotification;
        set
        {
            _IsNewNotification = value;
            // FontAttribute and BackgroundColor have plain setters, so their notifications are
            // raised here after both have been updated.
            if (IsNewNotification)
            {
                FontAttribute = FontAttributes.Bold;
                BackgroundColor = Colors.LightGoldenrodYellow;
            }
            else
            {
                FontAttribute = FontAttributes.None;
                BackgroundColor = Colors.Transparent;
            }
            OnPropertyChanged(nameof(IsNewNotification));
            OnPropertyChanged(nameof(FontAttribute));
            OnPropertyChanged(nameof(BackgroundColor));
        }
    }
    public bool IsReadNotification { get => _IsReadNotification;
        set
        {
            _IsReadNotification = value;
            OnPropertyChanged(nameof(IsReadNotification));
        }
    }
    public Models.LocalDBNotification Notification { get; set; }
    public string ReceivedDate => Notification.DateTime.ToString(AppConfig.DateStringFormatNumeric);
    /// <summary>
    /// 24-hour clock, so 2:05 pm shows as "14:05".
    /// </summary>
    public string ReceivedTime => Notification.DateTime.ToString("HH:mm");
    public FontAttributes FontAttribute { get; set; } 
    public Color BackgroundColor { get; set; }

    public ICommand TapCommand { get; set; }
    public ICommand SwipeCommand { get; set; }
    public bool RunActivityIndicator
    {
        get => _RunActivityIndicator;
        set
        {
            _RunActivityIndicator = value;
            OnPropertyChanged(nameof(RunActivityIndicator));
        }
    }


    public NotificationViewModel()
    {
        TapCommand = new Command(async void () =>
        {
            RunActivityIndicator = true;
            // Not awaited. The flags are set before that method's first await, though, so the icon
            // check on the next line already counts this row as read.
            UpdateNotificationStatus(true);
            HandleNotificationTapped();
            // Assignments and test reminders open through their model id. Every other type pushes
            // a detail page for the notification.
            if (Notification.NotificationType is AppNotificationType.Assignment or AppNotificationType.TestReminder)
            {
                await AssignmentRegistrationAndInfoPage.DisplayTappedAssignment(Notification.ModelId);
            }
            else
            {
                await Shell.Current.Navigation.PushAsync(new NotificationDetailPage(Notification));
            }

            RunActivityIndicator = false;
        }, () => true);

        SwipeCommand = new Command(async void () =>
        {
            // DisplayAlert returns true only when OK is chosen, so Cancel leaves the notification
            // in place.
            if (await StaticReferences.MainAppShell.DisplayAlert("Delete", "This notification will be deleted", "OK", "Cancel"))
            {
                RunActivityIndicator = true;
                await StaticReferences.DataBase.DeleteAsync(Notification);
                await NotificationsPage.LoadNotifications();
                // Runs after the reload, so the deleted row no longer counts toward the icon
                // state.
                HandleNotificationTapped();
                RunActivityIndicator = false;
            }
        }, () => true);
    }

    /// <summary>
    /// Sets the seen flag on the stored record and both row flags at once, and then pushes the
    /// status to the remote side before saving the record locally.
    /// </summary>
    private async void UpdateNotificationStatus(bool seenStatus)
    {
        Notification.Seen = seenStatus;
        IsNewNotification = !seenStatus;
        IsReadNotification  = seenStatus;
        await NotificationHandler.UpdateRemoteNotificationSeenStatus(Notification.RemoteNotificationId);
        await StaticReferences.DataBase.UpdateLocalDBNotificationsAsync(Notification);
    }
    private static void HandleNotificationTapped()
    {
        // All returns true for an empty collection, so the icon is cleared when no notifications
        // remain.
        var allIsRead = NotificationsPage.LocalDBNotificationCollection.Select(n => n.Model as NotificationViewModel).Select(notification => notification.IsReadNotification).All(n => n);
        if (allIsRead)
        {
            StaticReferences.MainAppShell.UpdateNotificationIcon(false);
        }
        else
        {
            StaticReferences.MainAppShell.UpdateNotificationIcon(true);
        }
    }
}
