/*
 * Student row view whose tap plays the shared sponge animation on the tapped element.
 */
namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StudentItemSubView : ContentView
{
    public StudentItemSubView()
    {
        InitializeComponent();
    }

    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        await AccountTemplates.Helpers.Animator.SpongeEffect(sender);
    }
}
