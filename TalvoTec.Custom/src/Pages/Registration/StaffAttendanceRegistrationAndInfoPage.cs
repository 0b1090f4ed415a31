/*
 * Adapts the shared attendance registration and info page for staff: details load from a staff
 * endpoint, new models can't be created, and the title shows the grade name.
 */
using TalvoTec.Custom.ViewModels;
using TalvoTec.Custom.ViewModels.Attendance;
using UtilitiesNET;

namespace TalvoTec.Custom.Pages.Registration;

public class StaffAttendanceRegistrationAndInfoPage : AttendanceRegistrationAndInfoPage
{
    protected override string AttendanceDetailEndPoint => "Attendances/GetStaffAttendanceDetail";

    /// <summary>
    /// Null unless the host view model is a staff one, which the constructor requires.
    /// </summary>
    private StaffAttendanceRegistrationViewModel StaffAttendanceRegistrationViewModel => MVHVM as StaffAttendanceRegistrationViewModel;

    public StaffAttendanceRegistrationAndInfoPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
    {
        DisableModelCreationAbility();

        Title = StaffAttendanceRegistrationViewModel.GradeDTO.Name;
    }
}
