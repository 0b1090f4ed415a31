
/*
 * Code-behind for a XAML page that only initialises its markup.
 */
namespace TalvoTec.Custom.Pages.Pickup;

public partial class AdministratorSchoolPickupPage : ContentPage
{
    public AdministratorSchoolPickupPage()
    {
        InitializeComponent();
    }
}
