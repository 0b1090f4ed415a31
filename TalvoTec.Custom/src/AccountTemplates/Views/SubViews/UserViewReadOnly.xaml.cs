using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

/// <summary>
/// Displays read-only details for a selected user, including personal and address information.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UserViewReadOnly : ContentView
{   
    public UserViewReadOnly()
    {
        // Builds the XAML tree; every field binds to PersonalDetail and Address on the inherited
        // BindingContext, so nothing shows until one is set.
        InitializeComponent();
    }
}
