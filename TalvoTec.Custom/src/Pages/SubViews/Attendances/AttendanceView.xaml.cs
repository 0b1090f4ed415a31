/*
 * Shows one attendance record bound to an AttendanceDetailDTO, with row template and header chosen
 * by whether it is staff or student attendance. For staff, branch policy decides between editable
 * and read-only rows, and read-only also locks the date and time pickers. Picking a future date is
 * undone; any other pick raises DatePickerDateChanged.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Interfaces;
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Media;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;

namespace TalvoTec.Custom.Pages.SubViews.Attendances;

public partial class AttendanceView : ContentView, IFreezableView
{
	public event EventHandler DatePickerDateChanged;

	AttendanceDetailDTO ViewModel;

	public AttendanceView(AttendanceDetailDTO vm)
	{
		InitializeComponent();

		ViewModel = vm;
		BindingContext = ViewModel;

		if(vm.IsStaffAttendance == false)
		{
			StudentsListView.ItemTemplate = (DataTemplate)Microsoft.Maui.Controls.Application.Current.Resources["StudentAttendanceDetailRowDataTemplate"];
			Header.Content = new StudentAttendanceDetailRowHeaderView();
		}
		else
		{
			// When admin editing of staff attendance is off, the read-only row template is used
			// and both pickers are disabled.
			if (StaticReferences.CurrentBranchAppPolicies[ViewModel.BranchId].EnableAdminEditingOfStaffAttendances)
			{
				StudentsListView.ItemTemplate = (DataTemplate)Microsoft.Maui.Controls.Application.Current.Resources["StaffAttendanceDetailRowDataTemplate"];
			}
            else
            {
                StudentsListView.ItemTemplate = (DataTemplate)Microsoft.Maui.Controls.Application.Current.Resources["StaffAttendanceDetailRowReadOnlyDataTemplate"];

				mainDatePicker.IsEnabled = false; 
                mainTimePicker.IsEnabled = false;
            }

			Header.Content = new StaffAttendanceDetailRowHeaderView();
		}

	}

    private void OnEditorTextChanged(object sender, Microsoft.Maui.Controls.TextChangedEventArgs e)
    {
    }

    private void OnEditorCompleted(object sender, EventArgs e)
    {
    }

    public void FreezeUI()
    {
        this.mainGrid.IsEnabled = false;
    }

    public void UnFreezeUI()
    {
        this.mainGrid.IsEnabled = true;
    }

    /// <summary>
    /// Set just before the code writes the old date back, so the DateSelected event that the write
    /// raises is skipped once instead of being checked again.
    /// </summary>
    bool internalOp = false;
    private void mainDatePicker_DateSelected(object sender, DateChangedEventArgs e)
    {
        //Block infinite event loop.
        if (internalOp)
        {
            internalOp = false;
            return;
        }

        // Only the date part counts: if today is the 10th, picking the 10th passes and picking the
        // 11th reverts.
        if (this.mainDatePicker.Date > DateTime.Now.Date)
        {
            internalOp = true;
            this.mainDatePicker.Date = e.OldDate;
            return;
        }

        // Subscribers receive the selected date as the sender and null event args.
        if (DatePickerDateChanged != null)
            DatePickerDateChanged(this.mainDatePicker.Date, null);
    }
}
