/*
 * Extends the leave application item for staff lists: it also copies the grade name and adds a tap
 * command that loads the application's detail page from the staff detail route and shows it
 * modally.
 */
using TalvoTec.Custom.Pages.Registration;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;
using System.Windows.Input;

namespace TalvoTec.Custom.ViewModels.LeaveApplication
{
    public class StaffLeaveApplicationItemViewModel : LeaveApplicationItemViewModel
    {
        public ICommand TapCommand { get; set; }
        public StaffLeaveApplicationItemViewModel(LeaveApplicationItemDTO la): base(la)
        {
            GradeName = la.GradeName;
            TapCommand = new Command(async() =>
            {
                // IsBusy brackets the load; a null page skips navigation but the flag is still
                // cleared.
                IsBusy = true;
                var page = await LeaveApplicationRegistrationAndInfoPage.GetSelectedLeaveApplicationPage("StaffLeaveApplications/GetStaffLeaveApplicationDetail/", ModelId);
                if (page != null)
                {
                    await Shell.Current.Navigation.PushModalAsync(page);
                }
                IsBusy = false;
            },
            () => true);
        }
    }
}
