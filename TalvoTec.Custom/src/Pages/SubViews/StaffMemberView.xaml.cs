/*
 * Shows a staff member's details from the given view model and lets callers freeze input by
 * disabling its main layout.
 */
namespace TalvoTec.Custom.Pages.SubViews;



using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ViewModels.StaffViewModels;

using Microsoft.Maui.Controls;



public partial class StaffMemberView : ContentView, IFreezableView
{

    public StaffMemberView(StaffItemDetailViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        // The roles list takes StaffList directly rather than through a binding.
        RolesCollection.ItemsSource = vm.StaffList;

    }
    public void FreezeUI()
    {
        this.mainLayout.IsEnabled = false;
    }
    public void UnFreezeUI()
    {
        this.mainLayout.IsEnabled = true;
    }

}
