/*
 * Shows one attendance record. The constructor saves the DTO as a JSON string and reads the
 * staff-role flag before calling Reset. Reset rebuilds a new DTO from that string on every call
 * and wraps it in an AttendanceViewModel with editable and read-only views. The editable view ends
 * up enabled, edit/discard is hidden and delete is shown. Save is hidden only for staff attendance
 * in a branch whose policy disallows admin editing.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages.SubViews.Attendances;
using TalvoTec.Custom.ViewModels.Attendance;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Attendance;

namespace TalvoTec.Custom.ModelViews;

public class AttendanceModelViewPage : ModelViewPage
{
    bool IsStaffOnly = false;
    public override ViewModels.ModelViewViewModel MVVM { get; set; }

    public AttendanceModelViewPage(AttendanceDetailDTO AttendanceDetailViewModel)
    {
        this.OriginalViewModel = Newtonsoft.Json.JsonConvert.SerializeObject(AttendanceDetailViewModel, AppConfig.JsonSerializerSettings);
        IsStaffOnly = StaticReferences.IsCurrentRoleAStaffRole;
        Reset();
    }

    protected override void Reset()
    {
        var deserializedModel = Newtonsoft.Json.JsonConvert.DeserializeObject<AttendanceDetailDTO>(this.OriginalViewModel, AppConfig.JsonSerializerSettings);

        this.Title = "Attendance Details";

        this.MVVM = new AttendanceViewModel
        {
            ModelPK = deserializedModel.ModelId.ToString(),
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
            DisplayHelper = this,
            HostModelViewPage = this,
            AttendanceDetailViewModel = deserializedModel,
            RootView = new AttendanceView(deserializedModel),
            RootViewReadOnly = new AttendanceViewReadOnly(deserializedModel)
        };

        RegisterRootViewEvents(deserializedModel);
        this.MVVM.RootView.IsEnabled = false;

        this.MVVM.RootView.IsEnabled = true;
        this.HideEditDiscardButton = true;
        this.HideDeleteButton = false;

        // The policy is looked up by the record's own BranchId, not by any page-level branch. Both
        // parts of the condition must hold: a non-staff attendance always keeps its save button.
        if(deserializedModel.IsStaffAttendance && !StaticReferences.CurrentBranchAppPolicies[deserializedModel.BranchId].EnableAdminEditingOfStaffAttendances)
            this.HideSaveButton = true;
    }
}
