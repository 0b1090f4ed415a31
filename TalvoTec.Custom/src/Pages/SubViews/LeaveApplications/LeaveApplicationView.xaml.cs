/*
 * Edits one leave application. It collects leave days, attachments and, outside staff roles, a
 * student, then uploads the attachments and raises UploadTapped. Chosen days pass through
 * UpdateDates, which merges them into manualDates with the time stripped and duplicates dropped.
 * It then writes the sorted result to ViewModel.LeaveDates and to SelectedDates, which the
 * on-screen list shows. Upload and remote-document endpoints come from the student picker handler
 * or from the view model for staff applications, and the upload button uses whichever was set
 * last.
 */
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LeaveApplication;
using System.Collections.ObjectModel;
using ModelsSharedProject.DataModels.Custom.Helpers;

namespace TalvoTec.Custom.Pages.SubViews.LeaveApplications;

public partial class LeaveApplicationView : ContentView, Interfaces.IFreezableView
{
    int studentId;
    private LeaveApplicationDetailDTO ViewModel;
    private string RemoteDocumentEndPoint;
    private string UploadsEndPoint;
    private StudentInfoDTO studentItem;
    /// <summary>
    /// Accumulated leave days at midnight, one entry per day, in insertion order; UpdateDates
    /// appends to it and sorts a copy into the view model.
    /// </summary>
    private List<DateTime> manualDates = new List<DateTime>();
    /// <summary>
    /// Backs SelectedDatesCollectionView, so edits here show in the list without rebinding.
    /// </summary>
    private ObservableCollection<DateTime> SelectedDates = new ObservableCollection<DateTime>();
    public event EventHandler UploadTapped;

    public LeaveApplicationView(LeaveApplicationDetailDTO vm)
    {
        InitializeComponent();
        ViewModel = vm;
        this.BindingContext = ViewModel;
        SelectedDatesCollectionView.ItemsSource = SelectedDates;
        StudentPicker.SelectedIndex = 0;
        mainAttachmentsPanel.mainAttachmentsHandler.InitializeAttachmentsView(ViewModel.Uploads);
        if (ViewModel.IsNewModel)
        {
            ViewModel.DateTime = DateTime.Now;
        }

        // Starting from an empty list means the first UpdateDates call holds exactly the view
        // model's existing days.
        manualDates.Clear();
        UpdateDates(ViewModel.LeaveDates);
        UpdateSelectedDatesLabel();
        InitializeDateSelectionOptions();

        // For staff the student picker is hidden, and endpoints come from the view model only when
        // StaffLeaveApplicationType is set.
        if (AccountTemplates.StaticReferences.IsCurrentRoleAStaffRole)
        {
            StudentPicker.IsVisible = false;
            if (ViewModel.StaffLeaveApplicationType != null)
            {
                InitializeUploadEndPointForStaffLeaveApplication();
            }
        }
    }

    /// <summary>
    /// Single-date mode is the default, and the matching pickers are shown straight away.
    /// </summary>
    private void InitializeDateSelectionOptions()
    {
        IndividualDateRadioButton.IsChecked = false;
        DateRangeRadioButton.IsChecked = false;
        SingleDateRadioButton.IsChecked = true;
        UpdateDatePickersVisibility();
    }

    private void StudentPicker_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // The lines below read studentItem directly, so the selected item must be a
        // StudentInfoDTO.
        studentItem = StudentPicker.SelectedItem as StudentInfoDTO;
        var SchoolName = studentItem.BranchSchoolName;
        var BranchName = studentItem.BranchName;
        string ParentId = studentItem.ParentId.ToString();
        // Both endpoints share the school, branch and parent-id path segments; the remote one lets
        // the file picker list documents already stored.
        RemoteDocumentEndPoint = $"LeaveApplications/GetRemoteDocsForLeaveApplications/{SchoolName}/{BranchName}/{ParentId}";
        UploadsEndPoint = $"LeaveApplications/{SchoolName}/{BranchName}/{ParentId}";
        mainAttachmentsPanel.FilePicker.RemoteFilesEndPoint = RemoteDocumentEndPoint;
    }

    /// <summary>
    /// Same endpoint pattern as the student handler, but under the staff route and built from the
    /// view model's own school, branch and parent id.
    /// </summary>
    private void InitializeUploadEndPointForStaffLeaveApplication()
    {
        var SchoolName = ViewModel.BranchSchoolName;
        var BranchName = ViewModel.BranchName;
        string ParentId = ViewModel.ParentId.ToString();
        RemoteDocumentEndPoint = $"StaffLeaveApplications/GetRemoteDocsForStaffLeaveApplications/{SchoolName}/{BranchName}/{ParentId}";
        UploadsEndPoint = $"StaffLeaveApplications/{SchoolName}/{BranchName}/{ParentId}";
        mainAttachmentsPanel.FilePicker.RemoteFilesEndPoint = RemoteDocumentEndPoint;
    }

    private async void UploadLeaveApplicationButton_Clicked(object? sender, EventArgs e)
    {
        // Dates are checked before freezing or uploading, so a missing date uploads nothing.
        if (ViewModel.LeaveDates == null || ViewModel.LeaveDates.Count == 0)
        {
            await Shell.Current.DisplayAlert("Date(s) Needed", "Please choose the date(s) for which this leave application is valid for.", "Ok");
            return;
        }
        FreezeUI();
        // Awaits the attachment upload to UploadsEndPoint; the returned ids and the source URLs of
        // removed items go into the view model for whoever handles UploadTapped.
        ViewModel.UploadIds = await mainAttachmentsPanel.mainAttachmentsHandler.UploadAttachments(UploadsEndPoint);
        ViewModel.RemovedUploadURLs = mainAttachmentsPanel.mainAttachmentsHandler.RemovedItems.Select(r => r.SourceUrl).ToList();

        // The (id, grade) tuple travels as the event's sender and the event args are null;
        // handlers must cast the sender.
        if (UploadTapped != null)
        {
            if (AccountTemplates.StaticReferences.IsCurrentRoleAStudentRole)
            {
                // Student roles send the picked student's ModelId and GradeId, which needs the
                // picker handler to have run.
                UploadTapped.Invoke(Tuple.Create<int, int?>(studentItem.ModelId, studentItem.GradeId), null);
            }
            else
            {
                UploadTapped.Invoke(Tuple.Create<int, int?>(ViewModel.ParentId, ViewModel.GradeId), null);
            }
        }
    }

    private void OnEditorTextChanged(object? sender, TextChangedEventArgs e)
    { }

    private void OnEditorCompleted(object? sender, EventArgs e)
    { }

    private void DateSelected(object? sender, DateChangedEventArgs e)
    {
        UpdateDateTime();
    }

    private void UpdateDateTime()
    { }

    /// <summary>
    /// Also freezes the current modal page, so the entire modal stops taking input during the
    /// upload.
    /// </summary>
    public void FreezeUI()
    {
        mainGrid.IsEnabled = false;
        UploadButton.IsEnabled = false;
        ModelViews.ModelViewPage.CurrentModalViewPage.FreezeUI();
    }

    public void UnFreezeUI()
    {
        mainGrid.IsEnabled = true;
        UploadButton.IsEnabled = true;
        ModelViews.ModelViewPage.CurrentModalViewPage.UnFreezeUI();
    }

    private void LeaveDateModePicker_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    private void SingleDatePicker_DateChanged(object sender, DateChangedEventArgs e)
    {
    }

    private void AddSingleDateSelection()
    {
        UpdateDates(new List<DateTime> { SingleDatePicker.Date.Value });
        UpdateSelectedDatesLabel();
    }

    private void RangePicker_DateChanged(object sender, DateChangedEventArgs e)
    {
    }

    private async void AddDateRangeSelection()
    {
        // If either picker date is null, the lifted comparison is false and the alert below is
        // shown.
        if (StartRangePicker.Date <= EndRangePicker.Date)
        {
            // Range is inclusive: start on day 3 and end on day 5 give a difference of 2 days,
            // plus 1, so days 3, 4 and 5.
            var dates = Enumerable.Range(0, (EndRangePicker.Date.Value - StartRangePicker.Date.Value).Days + 1)
                  .Select(offset => StartRangePicker.Date.Value.AddDays(offset))
                  .ToList();
            UpdateDates(dates);
            UpdateSelectedDatesLabel();
        }
        else
        {
            await Shell.Current.DisplayAlert("Selection issue", "Start date should be before end date.", "Ok");
        }
    }

    private void MultiDatePicker_DateSelected(object sender, DateChangedEventArgs e)
    {
    }

    private void AddMultiDateSelection()
    {
        UpdateDates(new List<DateTime> { MultiDatePicker.Date.Value });
        UpdateSelectedDatesLabel();
    }

    private void UpdateDates(List<DateTime> dts)
    {
        // The displayed list is emptied first and refilled from the view model in both branches.
        SelectedDates.Clear();
        if (dts == null || dts.Count == 0)
        {
            ViewModel.LeaveDates = new List<DateTime>();
            ViewModel.LeaveDatesString = null;
            AppHelper.RefreshCollection<DateTime>(SelectedDates, ViewModel.LeaveDates);
            return;
        }
        // Except drops days already in manualDates and repeats within dts. With manualDates {day
        // 1} and input {day 1 at 10:00, day 2}, only day 2 is added.
        foreach (var dt in dts.Select(d => d.Date).Except(manualDates.Select(d => d.Date)))
        {
            manualDates.Add(dt);
        }
        // Assigns a new sorted list, so the view model never shares manualDates itself.
        ViewModel.LeaveDates = manualDates.OrderBy(d => d).ToList();
        AppHelper.RefreshCollection<DateTime>(SelectedDates, ViewModel.LeaveDates);
    }

    private void UpdateSelectedDatesLabel()
    {
    }

    private void ClearDatesTapped(object? sender, EventArgs e)
    {
        // All three stores are reset together so that later adds start from nothing.
        manualDates.Clear();
        SelectedDates.Clear();
        ViewModel.LeaveDates = new List<DateTime>();
        ViewModel.LeaveDatesString = null;
        UpdateSelectedDatesLabel();
    }

    /// <summary>
    /// Individual mode wins over range mode, and single-date mode is used when neither is checked.
    /// </summary>
    private void UpdateDatePickersVisibility()
    {
        if (IndividualDateRadioButton.IsChecked)
        {
            SingleDatePicker.IsVisible = false;
            RangePickersPanel.IsVisible = false;
            MultiDatePanel.IsVisible = true;
        }
        else if (DateRangeRadioButton.IsChecked)
        {
            SingleDatePicker.IsVisible = false;
            RangePickersPanel.IsVisible = true;
            MultiDatePanel.IsVisible = false;
        }
        else
        {
            SingleDatePicker.IsVisible = true;
            RangePickersPanel.IsVisible = false;
            MultiDatePanel.IsVisible = false;
        }
    }

    private void DatesSelection(object? sender, CheckedChangedEventArgs e)
    {
        UpdateDatePickersVisibility();
    }

    /// <summary>
    /// Range mode is the fall-through when neither single nor individual mode is checked.
    /// </summary>
    private void AddDatesTapped(object? sender, EventArgs e)
    {
        if (SingleDateRadioButton.IsChecked)
        {
            AddSingleDateSelection();
        }
        else if (IndividualDateRadioButton.IsChecked)
        {
            AddMultiDateSelection();
        }
        else
        {
            AddDateRangeSelection();
        }
    }

    private void RemoveDateTapped(object sender, TappedEventArgs e)
    {
        // The tapped label's binding context is one DateTime item from SelectedDates.
        DateTime dateToRemove = (DateTime)((sender as Label).BindingContext);
        // Copied before the clears below, which would otherwise empty the list being rebuilt. With
        // manualDates cleared, UpdateDates re-adds only the remaining days.
        List<DateTime> dtsAfterRemoval = ViewModel.LeaveDates.ToList();
        dtsAfterRemoval.Remove(dateToRemove);
        ViewModel.LeaveDates.Clear();
        manualDates.Clear();
        UpdateDates(dtsAfterRemoval);
    }
}
