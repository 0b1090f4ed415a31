/*
 * Two attendance view models for list rows. AttendanceItemViewModel copies a DTO's values and
 * exposes an Animate command that pulses StartAnimation, so a bound animation can restart on each
 * tap. AttendanceMonthlyAnalyticsItemViewModel holds one person's monthly counts as notifying
 * properties for a sortable table. Its TappedCommand turns its AttendanceInfoViewModels into
 * either a time-log page or an attendance history, depending on role and IsStaffAttendance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;
using ModelsSharedProject.DataModels.ViewModels;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Helpers;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Interfaces;

namespace TalvoTec.Custom.ViewModels.Attendance
{
    /// <summary>
    /// Copies an attendance DTO and adds an animation trigger for animatable list rows.
    /// </summary>
    public class AttendanceItemViewModel : AttendanceItemDTO, INotifyPropertyChanged, IAnimatableModel
    {
        bool _StartAnimation;
        public event PropertyChangedEventHandler PropertyChanged;
        public System.Windows.Input.ICommand Animate { get; set; }
        public bool StartAnimation
        {
            get { return _StartAnimation; }
            set { _StartAnimation = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter raises a change
        /// for itself without passing a string.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public AttendanceItemViewModel(AttendanceItemDTO la)
        {
            ModelId = la.ModelId;
            Name = la.Name;
            DateTime = la.DateTime;
            // Only ModelId, Name, DateTime and PresentPercentage are copied from the DTO. The
            // Animate command built here can always execute.
            PresentPercentage = la.PresentPercentage;            Animate = new Command(() =>
            {
                // The setter raises PropertyChanged without comparing values. True then false
                // gives a bound trigger a rising edge and then resets the flag, so the next tap
                // fires again.
                StartAnimation = true;
                StartAnimation = false;
            }, () => { return true; });
        }
    }


    /// <summary>
    /// One summary row per person per month. Tapping a row drills into the individual attendance
    /// records.
    /// </summary>
    public class AttendanceMonthlyAnalyticsItemViewModel : BaseSortableInfoViewModel
    {
        string _StudentName;
        [System.ComponentModel.DataAnnotations.Display(Name = "Student Name")]
        public string StudentName
        {
            get { return _StudentName; }
            set { _StudentName = value; OnPropertyChanged(); }
        }
        int _NumPresents;
        [System.ComponentModel.DataAnnotations.Display(Name = "Number Of Presents")]
        public int NumPresents
        {
            get { return _NumPresents; }
            set { _NumPresents = value; OnPropertyChanged(); }
        }
        int _NumAbsentees;
        [System.ComponentModel.DataAnnotations.Display(Name = "Number Of Absentees")]
        public int NumAbsentees
        {
            get { return _NumAbsentees; }
            set { _NumAbsentees = value; OnPropertyChanged(); }
        }
        int _NumLeaves;
        [System.ComponentModel.DataAnnotations.Display(Name = "Number Of Leaves")]
        public int NumLeaves
        {
            get { return _NumLeaves; }
            set { _NumLeaves = value; OnPropertyChanged(); }
        }
        int _TotalAttendances;
        [System.ComponentModel.DataAnnotations.Display(Name = "Total Attendances")]
        public int TotalAttendances
        {
            get { return _TotalAttendances; }
            set { _TotalAttendances = value; OnPropertyChanged(); }
        }

        public System.Windows.Input.ICommand TappedCommand { get; set; }

        /// <summary>
        /// The source records for both tap branches. The staff branch reads its Count, so it must
        /// be set before a tap.
        /// </summary>
        public List<AttendanceInfoViewModel> AttendanceInfoViewModels { get; set; }
        /// <summary>
        /// Defaults to false, so the time-log page is reached only when a caller sets this and the
        /// current role is an admin role.
        /// </summary>
        public bool IsStaffAttendance { get; set; } = false;
        public AttendanceMonthlyAnalyticsItemViewModel()
        {
            // These entries must match the property names above exactly; the sortable base uses
            // them to build and sort columns.
            ColumnNames = new List<string>() { "StudentName", "NumPresents", "NumAbsentees", "NumLeaves", "TotalAttendances" };
            TappedCommand = new Command(async () =>
            {
                // Admins viewing staff attendance get the time-log page. Every other case shows
                // the attendance history.
                if (StaticReferences.IsCurrentRoleAnAdminRole && IsStaffAttendance == true)
                {
                    // The page title takes its month from the first record, so an empty list has
                    // nothing to show.
                    if(AttendanceInfoViewModels.Count == 0)
                        return;

                    IsBusy = true;
                    // The list is not sorted yet, so the title's month comes from whichever record
                    // is first in the list, not the earliest one.
                    var iMonthYear = AttendanceInfoViewModels[0].DateTime;
                    // The title has two lines: the month and year in AppConfig.MonthYearFormat,
                    // then the student name in parentheses. The template key and the two sub-views
                    // set how rows and the header render.
                    var iGradingPage = new Pages.SubPages.StudentClassTestGradingReadOnlyPage($"Time Logs - {iMonthYear.ToString(AppConfig.MonthYearFormat)}\n( {StudentName} )", "AttendanceTimeLogMonthlyAnalyticsDataTemplate", new AttendanceTimeLogMonthlyAnalyticsItemSubView(), new AttendanceTimeLogMonthlyAnalyticsHeaderView(), null);
                    // Rows are ordered oldest first before they are handed to the page as plain
                    // objects.
                    iGradingPage.UpdateUI(AttendanceInfoViewModels.OrderBy(s => s.DateTime).Cast<object>().ToList());
                    // The page opens modally. IsBusy is cleared only after the push has been
                    // awaited.
                    await Shell.Current.Navigation.PushModalAsync(iGradingPage);
                    IsBusy = false;
                }
                else
                {
                    IsBusy = true;
                    // The attendance status's display name goes in MarksAttained so the shared
                    // assessment-history view can show attendance.
                    await StudentHelper.PresentCategoriesAndDisplayPerformanceHistory(AttendanceInfoViewModels.Select(a=>new ModelsSharedProject.DataModels.DTOs.AppDTOs.Student.StudentClassTestInfoDTO() { DateTime=a.DateTime,MarksAttained=a.AttendanceStatus.GetDisplayNameFromEnumValue()}).ToList(), ModelsSharedProject.DataModels.Custom.Enums.StudentAssessmentHistoryChoices.Attendance, StudentName);
                    // Cleared only after the history display call completes.
                    IsBusy = false;
                }
            }, () => { return true; });
        }
    }

}
