/*
 * Extends IFreezableView for home pages that check notification status on a
 * System.Threading.Timer; ActionOnTimerTick matches the TimerCallback signature.
 */
namespace TalvoTec.Custom.Interfaces;

public interface INotificationStatusHomePage : IFreezableView
{
    void UpdateLocalNotificationStatus();

    int NotificationCheckTimerInterval { get; set; }

    System.Threading.Timer NotificationCheckingTimer { get; set; }

    void ActionOnTimerTick(object timer);
}
