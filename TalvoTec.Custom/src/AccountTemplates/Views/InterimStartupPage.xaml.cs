/*
 * Startup page that fades its image in on appearing and runs a lift-off animation on that image
 * when its button is clicked.
 */
using TalvoTec.Custom.AccountTemplates.Views;
using TalvoTec.Custom.AccountTemplates.Helpers;
using ModelsSharedProject.DataModels;

namespace TalvoTec.Custom.AccountTemplates.Views;

public partial class InterimStartupPage : ContentPage
{
	public InterimStartupPage()
	{
		InitializeComponent();
	}
    private async void ContentPage_Appearing(object sender, EventArgs e)
    {
		await Task.Delay(1);
        // Fades the image to 5% opacity over 1500 ms at a linear rate, leaving it faint but still
        // visible.
        await mainAnimationImage.FadeTo(0.05, 1500, Easing.Linear);
    }
    public async void Button_Clicked(object sender, EventArgs e)
    {
        // Uses AnimationSpeed.Custom, so the explicit timing values and easing given here decide
        // the lift-off.
        await Animator.LiftOffEffect(mainAnimationImage, AnimationSpeed.Custom, 500, Easing.CubicIn, 1000);
    }
}
