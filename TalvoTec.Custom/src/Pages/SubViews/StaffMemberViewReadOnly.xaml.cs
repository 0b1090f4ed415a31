/*
 * Displays a staff member's details without editing, with the view model as binding context and
 * its StaffList feeding RolesCollection. Tapping the copy icon sends an SMS auth code to the
 * tapped staff member's contact number, for only the tapped StaffDTO item, after checking that
 * number is valid.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Pages.Registration;
using TalvoTec.Custom.ViewModels.StaffViewModels;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace TalvoTec.Custom.Pages.SubViews;

public partial class StaffMemberViewReadOnly : ContentView
{
    StaffItemDetailViewModel ViewModel;
    public StaffMemberViewReadOnly(StaffItemDetailViewModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
		RolesCollection.ItemsSource = vm.StaffList;
		ViewModel = vm;
	}
    private async void GUIDCopyIconTapped(object sender, TappedEventArgs e)
    {
        if (sender is CustomImage imgObj)
        {
            if (imgObj.AttachedViewModel is StaffDTO vm)
            {
                // IsBusy on the tapped item blocks repeat taps while a send is running. Both the
                // invalid-number return and the normal finish reset it.
                if (vm.IsBusy)
                {
                    return;
                }
                vm.IsBusy = true;
                // The number checked and later used is TappedStaffMember's, not the tapped item's.
                var isValidMobileNumber = AppHelper.IsValidPhoneNumber(ViewModel.TappedStaffMember.ContactNumber.ToString());

                if (!isValidMobileNumber)
                {
                    await Shell.Current.DisplayAlert("Input Error", "Please ensure that a valid mobile number has been set for the Staff Member.", "Ok");
                    vm.IsBusy = false;
                    return;
                }
				await StaffRegistrationHelper.SendAuthCodeViaSmsToStaffMember(ViewModel.TappedStaffMember.ContactNumber, new List<StaffDTO>() { vm }); //only the tapped item needs to receive SMS

                vm.IsBusy = false;
            }
        }
    }
}
