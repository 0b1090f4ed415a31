/*
 * Holds the header values of one attendance session and its list of per-person records, and
 * derives the share of records marked present. Most header setters store the value and then call
 * the inherited OnPropertyChanged with the property's name. IsNewModel, IsStaffAttendance, the
 * record list, GradeDTO and BranchId are plain properties that call nothing.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance
{
    /// <summary>
    /// One attendance session for a grade, with its per-student records. Staff and student sessions
    /// share this model.
    /// </summary>
    public class AttendanceDetailDTO : BaseInfoViewModel
    {
        public bool IsNewModel { get; set; }
        public bool IsStaffAttendance { get; set; }
        private DateTime _DateTime;
        public DateTime DateTime
        {
            get => _DateTime;
            set
            {
                _DateTime = value;
                OnPropertyChanged(nameof(DateTime));
            }
        }
        private TimeSpan _Time;
        public TimeSpan Time
        {
            get => _Time;
            set
            {
                _Time = value;
                OnPropertyChanged(nameof(Time));
            }
        }
        /// <summary>
        /// Worked out again on each read. No setter here raises a change notice for it, so a bound
        /// view is not told when the records change.
        /// </summary>
        public double PresentPercentage
        {
            get
            {
                // The share of records marked present, from 0 to 100. An empty or null list
                // gives 0. For example, 3 present out of 4 gives 75.
                if (StudentAttendanceInfoDTOs == null || StudentAttendanceInfoDTOs.Count == 0)
                    return 0;
                // Each record maps to 1.0 or 0.0, so the average is the present fraction. Only
                // IsPresent counts, so absent and on-leave records lower it alike.
                return 100 * StudentAttendanceInfoDTOs.Select(s => s.IsPresent ? 1.0 : 0.0).Average();
            }
        }
        private StudentClassTestGradingStatus _MarkingStatus;
        public StudentClassTestGradingStatus MarkingStatus
        {
            get => _MarkingStatus; set
            {
                _MarkingStatus = value;
                OnPropertyChanged(nameof(MarkingStatus));
            }
        }
        private StudentAttendanceStatus _AttendanceStatus;
        /// <summary>
        /// This session status is stored on its own. Setting it does not change any record in
        /// StudentAttendanceInfoDTOs.
        /// </summary>
        public StudentAttendanceStatus AttendanceStatus
        {
            get => _AttendanceStatus; set
            {
                _AttendanceStatus = value;
                OnPropertyChanged(nameof(AttendanceStatus));
            }
        }
        public List<StudentAttendanceInfoDTO> StudentAttendanceInfoDTOs { get; set; }
        public GradeDTO GradeDTO { get; set; }
        private string _SchoolName;
        public string SchoolName
        {
            get => _SchoolName; set
            {
                _SchoolName = value;
                OnPropertyChanged(nameof(SchoolName));
            }
        }
        public int BranchId { get; set; }
    }
}
