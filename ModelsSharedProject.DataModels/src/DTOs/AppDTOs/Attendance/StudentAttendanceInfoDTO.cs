/*
 * Holds one student's attendance for a session, where the AttendanceStatus enum and three bool
 * flags for radio-style binding are kept in step by setters that call each other. Setting a flag
 * to true sets the matching status and clears the other two flags, and setting a status sets the
 * matching flag. Each setter writes its backing field before calling the others, and the status
 * setter skips a flag that is already true, which stops the mutual calls from recursing. Entry and
 * exit times are folded into their dates when a date is present.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using System;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance
{
    public class StudentAttendanceInfoDTO : StudentInfoDTO
    {
        private StudentAttendanceStatus _AttendanceStatus;
        public int StudentId { get; set; }
        public StudentAttendanceStatus AttendanceStatus
        {
            get => _AttendanceStatus; set
            {
                _AttendanceStatus = value;
                // Every status other than Present and Absent, NotApplicable included, takes the
                // default branch and sets IsOnLeave. Example: changing Present to Absent writes
                // the field and sets IsAbsent, which re-enters this setter once (stopping at the
                // already-true flag) and clears IsPresent, so the AttendanceStatus change is
                // raised twice.
                switch (value)
                {
                    case StudentAttendanceStatus.Present:
                        if (!IsPresent)
                        {
                            IsPresent = true;
                        }
                        break;
                    case StudentAttendanceStatus.Absent:
                        if (!IsAbsent)
                        {
                            IsAbsent = true;
                        }
                        break;
                    default:
                        if (!IsOnLeave)
                        {
                            IsOnLeave = true;
                        }
                        break;
                }
                OnPropertyChanged(nameof(AttendanceStatus));
            }
        }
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
        private DateTime? _EntryDateTime;
        public DateTime? EntryDate
        {
            get => _EntryDateTime;
            set
            {
                _EntryDateTime = value;
                OnPropertyChanged(nameof(EntryDate));
            }
        }
        private DateTime? _ExitDateTime;
        public DateTime? ExitDate
        {
            get => _ExitDateTime;
            set
            {
                _ExitDateTime = value;
                OnPropertyChanged(nameof(ExitDate));
            }
        }
        private TimeSpan? _EntryTime;
        public TimeSpan? EntryTime
        {
            get => _EntryTime;
            set
            {
                _EntryTime = value;
                // Joins the date part of EntryDate with the new time, so an EntryDate at 08:00 on
                // some day plus an EntryTime of 09:30 leaves EntryDate at 09:30 that day; when
                // EntryDate is null only the time is stored, so set the date first.
                if (EntryDate != null && value.HasValue)
                {
                    EntryDate = EntryDate.Value.Date + value;
                }
                OnPropertyChanged(nameof(EntryTime));
            }
        }
        private TimeSpan? _ExitTime;
        public TimeSpan? ExitTime
        {
            get => _ExitTime;
            set
            {
                _ExitTime = value;
                // Same folding as EntryTime, applied to ExitDate.
                if (ExitDate != null && value.HasValue)
                {
                    ExitDate = ExitDate.Value.Date + value;
                }
                OnPropertyChanged(nameof(ExitTime));
            }
        }
        private bool _IsPresent;
        public bool IsPresent
        {
            get => _IsPresent;
            set
            {
                _IsPresent = value;
                // Only true propagates: setting false clears this flag alone and leaves
                // AttendanceStatus unchanged, so all three flags can be false while a status is
                // still set.
                if (value)
                {
                    AttendanceStatus = StudentAttendanceStatus.Present;
                    this.IsAbsent = false;
                    this.IsOnLeave = false;
                }
                OnPropertyChanged(nameof(IsPresent));
            }
        }
        private bool _IsAbsent;
        public bool IsAbsent
        {
            get => _IsAbsent;
            set
            {
                _IsAbsent = value;
                if (value)
                {
                    AttendanceStatus = StudentAttendanceStatus.Absent;
                    IsPresent = false;
                    IsOnLeave = false;
                }
                OnPropertyChanged(nameof(IsAbsent));
            }
        }
        private bool _IsOnLeave;
        public bool IsOnLeave
        {
            get => _IsOnLeave;
            set
            {
                _IsOnLeave = value;
                if (value)
                {
                    // A status already shown as on leave, NotApplicable included, is kept.
                    if (_AttendanceStatus == StudentAttendanceStatus.Present || _AttendanceStatus == StudentAttendanceStatus.Absent)
                        AttendanceStatus = StudentAttendanceStatus.OnLeave;
                    this.IsAbsent = false;
                    IsPresent = false;
                }
                OnPropertyChanged(nameof(IsOnLeave));
            }
        }
        public string StaffTypeName { get; set; }
    }
}
