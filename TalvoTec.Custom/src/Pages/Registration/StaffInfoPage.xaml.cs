/*
 * Code-behind for the staff info page; it builds the XAML layout, then keeps the staff member view
 * model passed in.
 */
using TalvoTec.Custom.ViewModels;

namespace TalvoTec.Custom.Pages.Registration;

public partial class StaffInfoPage : ContentPage
{
    StaffMemberViewModel StaffMemberViewModel { get; set; }
    public StaffInfoPage(StaffMemberViewModel vm)
    {
        InitializeComponent();

        StaffMemberViewModel = vm;
    }

    private void InfoImage_Tapped(object sender, TappedEventArgs e)
    {
    }

    private void GradesImage_Tapped(object sender, TappedEventArgs e)
    {
    }
}
