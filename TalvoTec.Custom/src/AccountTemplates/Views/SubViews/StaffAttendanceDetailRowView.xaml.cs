/*
 * Code-behind for an attendance row: when one of its checkboxes is unchecked after loading, the
 * attached attendance record's entry and exit times are reset to zero, and a read-only subclass
 * disables the time pickers and status checkboxes.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class StaffAttendanceDetailRowView : ContentView
{
    public StaffAttendanceDetailRowView()
    {
        InitializeComponent();
    }

    protected void AttendanceChecked(object sender, CheckedChangedEventArgs e)
    {
        if (!IsLoaded) return;   //To Prevent the CheckedChanged Event from Firing during Initialization

        if (sender is not Common.CustomCheckBox customCheckBox) return;
        if (customCheckBox.AttachedViewModel == null) return;

        StudentAttendanceInfoDTO staffViewModel = customCheckBox.AttachedViewModel as StudentAttendanceInfoDTO;
        // Only unchecking resets the times; checking leaves the existing entry and exit times
        // untouched.
        if (!customCheckBox.IsChecked)
        {
            staffViewModel.EntryTime = new TimeSpan(0, 0, 0);
            staffViewModel.ExitTime = new TimeSpan(0, 0, 0);
        }
    }
}

public class StaffAttendanceDetailRowViewReadOnly : StaffAttendanceDetailRowView
{
    public StaffAttendanceDetailRowViewReadOnly()
    {
        // The base constructor has already run InitializeComponent, so these named controls exist
        // here.
        EntryTimePicker.IsEnabled = false;
        ExitTimePicker.IsEnabled = false;
        PresentCheckBox.IsEnabled = false;
        AbsentCheckBox.IsEnabled = false;
        OnLeaveCheckBox.IsEnabled = false;
    }
}
