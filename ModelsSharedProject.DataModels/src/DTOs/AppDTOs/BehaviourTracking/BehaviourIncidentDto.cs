/*
 * Carries one behaviour incident: who and where it concerns, whether it may still be edited, and
 * the incident details with any uploads from the base type. Each property setter stores its value
 * in the matching private field and then calls the inherited OnPropertyChanged with the property's
 * name, so bound views refresh after each assignment. Nothing here validates or links the values.
 */
using Newtonsoft.Json;
using System;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.BehaviourTracking
{
    /// <summary>
    /// Incident record with uploads. The properties marked ReadOnlyForClient come first in JSON
    /// because Order -2 sorts them ahead of the unordered members.
    /// </summary>
    public class BehaviourIncidentDto : UploadsContainingDTO
    {
        /// <summary>
        /// Backing fields have no initializers, so every string and nullable value starts as null
        /// until its setter runs or deserialization fills it.
        /// </summary>
        private String incidentGroupId;
        private int? studentId;
        private String studentName;
        private String studentGrade;
        private String schoolName;
        private String branchName;
        private String type;
        private String severity;
        private String loggedBy;
        private DateTime? date;
        private String actionTaken;
        private String status;
        private String notes;

        /// <summary>
        /// Defaults to true, so an incident stays editable unless something clears this flag.
        /// </summary>
        bool _IsEditable = true;

        [ReadOnlyForClient]
        [JsonProperty(Order = -2)]
        public String IncidentGroupId
        {
            get { return incidentGroupId; }
            // The setter does not compare old and new values, so assigning the same value again
            // still raises a change notification.
            set { incidentGroupId = value; OnPropertyChanged(nameof(IncidentGroupId)); }
        }

        [ReadOnlyForClient]
        [JsonProperty(Order = -2)]
        public int? StudentId
        {
            get { return studentId; }
            set { studentId = value; OnPropertyChanged(nameof(StudentId)); }
        }

        [ReadOnlyForClient]
        [JsonProperty(Order = -2)]
        public String StudentName
        {
            get { return studentName; }
            set { studentName = value; OnPropertyChanged(nameof(StudentName)); }
        }

        [ReadOnlyForClient]
        [JsonProperty(Order = -2)]
        public String StudentGrade
        {
            get { return studentGrade; }
            set { studentGrade = value; OnPropertyChanged(nameof(StudentGrade)); }
        }

        [ReadOnlyForClient]
        [JsonProperty(Order = -2)]
        public String SchoolName
        {
            get { return schoolName; }
            set { schoolName = value; OnPropertyChanged(nameof(SchoolName)); }
        }

        [ReadOnlyForClient]
        [JsonProperty(Order = -2)]
        public String BranchName
        {
            get { return branchName; }
            set { branchName = value; OnPropertyChanged(nameof(BranchName)); }
        }

        [ReadOnlyForClient]
        [JsonProperty(Order = -2)]
        public bool IsEditable
        {
            // Returns the backing flag directly, so a new instance reports true before anything is
            // assigned.
            get { return _IsEditable; }
            set { _IsEditable = value; OnPropertyChanged(nameof(IsEditable)); }
        }

        /// <summary>
        /// Type, Severity and Status are plain strings, so any text, empty or null, is accepted
        /// without checks against a fixed list.
        /// </summary>
        public String Type
        {
            get { return type; }
            set { type = value; OnPropertyChanged(nameof(Type)); }
        }

        public String Severity
        {
            get { return severity; }
            set { severity = value; OnPropertyChanged(nameof(Severity)); }
        }

        public String LoggedBy
        {
            get { return loggedBy; }
            set { loggedBy = value; OnPropertyChanged(nameof(LoggedBy)); }
        }

        /// <summary>
        /// Date is nullable, so an incident can exist with no date; readers must handle null before
        /// formatting it.
        /// </summary>
        public DateTime? Date
        {
            get { return date; }
            set { date = value; OnPropertyChanged(nameof(Date)); }
        }

        public String ActionTaken
        {
            get { return actionTaken; }
            set { actionTaken = value; OnPropertyChanged(nameof(ActionTaken)); }
        }

        public String Status
        {
            get { return status; }
            set { status = value; OnPropertyChanged(nameof(Status)); }
        }

        public String Notes
        {
            get { return notes; }
            // Setting Notes raises only its own change, because no property here is computed from
            // another.
            set { notes = value; OnPropertyChanged(nameof(Notes)); }
        }

    }
}
