/*
 * Reusable checkout item view whose layout comes from its XAML markup.
 */
namespace TalvoTec.Custom.Pages.eCommerce;

public partial class CheckoutItemSubview : ContentView
{
    public CheckoutItemSubview()
    {
        // Builds the XAML-declared elements; without it the view stays empty.
        InitializeComponent();
    }
}
