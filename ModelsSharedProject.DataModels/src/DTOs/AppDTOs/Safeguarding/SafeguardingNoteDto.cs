/*
 * Observable record for one safeguarding note. It holds the student and school it concerns, the
 * concern's type, urgency and status, who logged it and when, follow-up text, confidentiality
 * flags, and export tracking. Every property setter calls OnPropertyChanged with its own name,
 * even when the value is unchanged, so bound views refresh on each assignment. Upload handling
 * comes from the UploadsContainingDTO base class.
 */
using System;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Safeguarding
{
    public class SafeguardingNoteDto : UploadsContainingDTO
    {
        /// <summary>
        /// These backing fields start as null or false; only _IsEditable below has an explicit
        /// initial value.
        /// </summary>
        private int? studentId;
        private string studentName;
        private string studentGrade;
        private string schoolName;
        private string branchName;
        private string concernType;
        private string urgency;
        private string loggedBy;
        private DateTime? date;
        private string nextSteps;
        private string status;
        private string notes;
        private bool isConfidential;
        private bool isDSLLevel;
        private string externalAgencyInvolved;
        private bool isExportedToCPOMS;
        private DateTime? dateExported;
        private string noteGroupId;

        /// <summary>
        /// Nullable, so a note can be held before any student id is attached.
        /// </summary>
        public int? StudentId { get { return studentId; } set { studentId = value; OnPropertyChanged(nameof(StudentId)); } }

        public string StudentName { get { return studentName; } set { studentName = value; OnPropertyChanged(nameof(StudentName)); } }
        public string StudentGrade { get { return studentGrade; } set { studentGrade = value; OnPropertyChanged(nameof(StudentGrade)); } }
        public string SchoolName { get { return schoolName; } set { schoolName = value; OnPropertyChanged(nameof(SchoolName)); } }
        public string BranchName { get { return branchName; } set { branchName = value; OnPropertyChanged(nameof(BranchName)); } }

        /// <summary>
        /// Defaults to true, so a new note stays editable until a caller sets this to false.
        /// </summary>
        private bool _IsEditable = true;
        public bool IsEditable { get { return _IsEditable; } set { _IsEditable = value; OnPropertyChanged(nameof(IsEditable)); } }

        public string ConcernType { get { return concernType; } set { concernType = value; OnPropertyChanged(nameof(ConcernType)); } }
        public string Urgency { get { return urgency; } set { urgency = value; OnPropertyChanged(nameof(Urgency)); } }
        public string LoggedBy { get { return loggedBy; } set { loggedBy = value; OnPropertyChanged(nameof(LoggedBy)); } }
        public DateTime? Date { get { return date; } set { date = value; OnPropertyChanged(nameof(Date)); } }
        public string NextSteps { get { return nextSteps; } set { nextSteps = value; OnPropertyChanged(nameof(NextSteps)); } }
        public string Status { get { return status; } set { status = value; OnPropertyChanged(nameof(Status)); } }
        public string Notes { get { return notes; } set { notes = value; OnPropertyChanged(nameof(Notes)); } }
        public bool IsConfidential { get { return isConfidential; } set { isConfidential = value; OnPropertyChanged(nameof(IsConfidential)); } }
        public bool IsDSLLevel { get { return isDSLLevel; } set { isDSLLevel = value; OnPropertyChanged(nameof(IsDSLLevel)); } }
        public string ExternalAgencyInvolved { get { return externalAgencyInvolved; } set { externalAgencyInvolved = value; OnPropertyChanged(nameof(ExternalAgencyInvolved)); } }
        /// <summary>
        /// The export flag and DateExported are separate properties, and nothing here sets one from
        /// the other, so a caller updating the export state must assign both.
        /// </summary>
        public bool IsExportedToCPOMS { get { return isExportedToCPOMS; } set { isExportedToCPOMS = value; OnPropertyChanged(nameof(IsExportedToCPOMS)); } }
        public DateTime? DateExported { get { return dateExported; } set { dateExported = value; OnPropertyChanged(nameof(DateExported)); } }

        /// <summary>
        /// Kept as a string; nothing in this class generates or checks its value.
        /// </summary>
        public string NoteGroupId { get { return noteGroupId; } set { noteGroupId = value; OnPropertyChanged(nameof(NoteGroupId)); } }
    }
}
