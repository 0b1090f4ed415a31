/*
 * Swipeable notification row; tapping an element plays a fast, linear sponge animation on that
 * element.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;


namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class NotificationItemSubView : SwipeView
{

    public NotificationItemSubView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The event handler signature forces async void, so the handler returns before the animation
    /// ends.
    /// </summary>
    private async void TapGestureRecognizer_Tapped2(object sender, TappedEventArgs e)
    {
        await Animator.SpongeEffect(sender, AnimationSpeed.Fast, 0.8, Easing.Linear);
    }
}
