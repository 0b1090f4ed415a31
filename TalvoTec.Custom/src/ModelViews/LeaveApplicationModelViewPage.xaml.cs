/*
 * Shows one leave application. The constructor saves the DTO as a JSON string and reads the
 * staff-role flag before calling Reset. Reset deserializes a new copy of the DTO and builds a
 * LeaveApplicationViewModel with editable and read-only views. When the copy has a staff leave
 * type, Reset points all four endpoints to staff routes. Edit and delete start hidden, and only
 * the non-new branch can show them again.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages.SubViews.LeaveApplications;
using TalvoTec.Custom.ViewModels.LeaveApplication;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LeaveApplication;
using ModelsSharedProject.DataModels.ViewModels;
using Newtonsoft.Json;

namespace TalvoTec.Custom.ModelViews;

public class LeaveApplicationModelViewPage : ModelViewPage
{
    private bool IsStaffOnly = false;
    public override TalvoTec.Custom.ViewModels.ModelViewViewModel MVVM { get; set; }

    public LeaveApplicationModelViewPage(LeaveApplicationDetailDTO LeaveApplicationDetailViewModel)
    {
        this.OriginalViewModel = JsonConvert.SerializeObject(LeaveApplicationDetailViewModel, AppConfig.JsonSerializerSettings);
        IsStaffOnly = StaticReferences.IsCurrentRoleAStaffRole;
        Reset();
    }
    protected override void Reset()
    {
        var deserializedModel = JsonConvert.DeserializeObject<LeaveApplicationDetailDTO>(this.OriginalViewModel, AppConfig.JsonSerializerSettings);

        this.Title = "LeaveApplication Details";

        this.MVVM = new LeaveApplicationViewModel
        {
            ModelPK = deserializedModel.ModelId.ToString(),
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
            DisplayHelper = this,
            HostModelViewPage = this,
            LeaveApplicationDetailViewModel = deserializedModel,
            RootView = new LeaveApplicationView(deserializedModel),
            RootViewReadOnly = new LeaveApplicationViewReadOnly(deserializedModel)
        };

        // Any non-null value switches the routes, including LeaveApplicationTypes.None. Only a
        // null type keeps the view model's own endpoints.
        if (deserializedModel.StaffLeaveApplicationType != null)
        {
            (this.MVVM as LeaveApplicationViewModel).EndPointGet = "StaffLeaveApplications/GetExistingStaffLeaveApplications/";
            (this.MVVM as LeaveApplicationViewModel).EndPointPost = "StaffLeaveApplications/PostNewStaffLeaveApplication/";
            (this.MVVM as LeaveApplicationViewModel).EndPointPut = "StaffLeaveApplications/UpdateStaffLeaveApplication/";
            (this.MVVM as LeaveApplicationViewModel).EndPointDelete = "StaffLeaveApplications/DeleteStaffLeaveApplication/";
        }

        RegisterRootViewEvents(deserializedModel);

        this.ShowStatusButton = true;
        this.HideSaveButton = true;
        this.MVVM.RootView.IsEnabled = false;

        // Both are hidden first, so the branches below only ever show them. A new application
        // keeps them hidden and gets an enabled editor instead.
        this.HideEditDiscardButton = true;
        this.HideDeleteButton = true;
        if (deserializedModel.IsNewModel)
        {
            this.MVVM.RootView.IsEnabled = true;
        }
        else
        {
            // Comparing a nullable enum with != returns true for null, so a null type passes this
            // test and only an explicit None fails it. Worked cases for a staff role: an admin
            // sees edit and delete for any type except None. A non-admin sees them only when the
            // type is null. A non-staff role never sees them here.
            if (this.IsStaffOnly && deserializedModel.StaffLeaveApplicationType != LeaveApplicationTypes.None)
            {
                if (StaticReferences.IsCurrentRoleAnAdminRole)
                {
                    this.HideEditDiscardButton = false;
                    this.HideDeleteButton = false;
                }
                else if (deserializedModel.StaffLeaveApplicationType == null)
                {
                    this.HideEditDiscardButton = false;
                    this.HideDeleteButton = false;
                }
            }
        }
    }
}
