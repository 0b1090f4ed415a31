using TalvoTec.Custom.AccountTemplates;

namespace TalvoTec.Custom.ViewModels.Attendance
{
    /// <summary>
    /// Lists a branch's staff attendances. The branch stands in for the grade: GradeDTO carries
    /// the branch name and id, as the teacher home page sets it.
    /// </summary>
    public class StaffAttendanceRegistrationViewModel : AttendanceRegistrationViewModel
    {
        public int BranchId { get; set; }

        public StaffAttendanceRegistrationViewModel(int branchId)
        {
            BranchId = branchId;
        }

        protected override string ExistingAttendancesEndPoint => $"Attendances/GetExistingStaffAttendances/{_historyRequired}/{BranchId}/{StaticReferences.CurrentRole}";
    }
}
