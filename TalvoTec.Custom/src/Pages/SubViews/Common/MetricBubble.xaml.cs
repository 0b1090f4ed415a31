/*
 * Builds the bubble from its markup and, on every tap, awaits the shared sponge animation at fast
 * speed on the view that raised the tap.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;

namespace TalvoTec.Custom.Pages.SubViews.Common;
public partial class MetricBubble : ContentView
{
    public MetricBubble()
    {
        InitializeComponent();
    }


    /// <summary>
    /// Async void is used because this is an event handler. An exception thrown by the animation is
    /// not returned to the caller.
    /// </summary>
    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // The sender is passed through unchanged, so the animation runs on whichever element the
        // gesture is attached to.
        await Animator.SpongeEffect(sender, AnimationSpeed.Fast);
    }
}
