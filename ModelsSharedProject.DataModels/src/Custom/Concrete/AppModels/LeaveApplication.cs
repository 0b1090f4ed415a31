/*
 * Models leave requests. The abstract base carries the dates, reason, comments, status and
 * uploads, and LeaveApplication ties a request to a required parent, student and grade.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    public abstract class BaseLeaveApplication : DataBaseModel
    {
        public DateTime DateTime { get; set; }
        /// <summary>
        /// Holds the leave days as one string of dates joined by '#', and LeaveDates parses it on
        /// every read.
        /// </summary>
        public string LeaveDatesString { get; set; }

        public List<DateTime> LeaveDates
        {
            get
            {
                // A null or empty string gives an empty list instead of a parse attempt.
                if (string.IsNullOrEmpty(LeaveDatesString))
                    return new List<DateTime>();
                // Each segment goes through DateTime.Parse, so an empty segment, such as one left
                // by a trailing '#', throws FormatException. Each read builds a new list, so
                // changing that list leaves LeaveDatesString as it was.
                return LeaveDatesString.Split('#').Select(date => DateTime.Parse(date)).ToList();
            }
        }
        public string Reason { get; set; }
        public string Details { get; set; }
        public string StaffComments { get; set; }
        public LeaveApplicationStatus Status { get; set; }
        public virtual ICollection<Upload> Uploads { get; set; }
    }

    public class LeaveApplication : BaseLeaveApplication
    {
        [Required]
        public int ParentId { get; set; }
        [Required]
        public int StudentId { get; set; }
        [Required]
        public int GradeId { get; set; }

        public virtual Student Student { get; set; }
        public virtual Parent Parent { get; set; }
        public virtual Grade Grade { get; set; }
    }
}
