/*
 * Shows one assignment's details. The constructor saves the incoming DTO as a JSON string in
 * OriginalViewModel, then calls Reset. Reset deserializes that string into a new DTO each time it
 * runs, so edits made through the views never change the saved copy. Reset then builds the view
 * model around the new copy, with an editable and a read-only root view, registers their events
 * and sets which toolbar buttons show. The order matters: IsStaffOnly is assigned before Reset
 * runs, because Reset reads it at the end.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages.SubPages;
using TalvoTec.Custom.Pages.SubViews.Assignments;
using TalvoTec.Custom.ViewModels;
using TalvoTec.Custom.ViewModels.AssignmentViewModels;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.ViewModels;
using Newtonsoft.Json;

namespace TalvoTec.Custom.ModelViews;

public class AssignmentModelViewPage : ModelViewPage
{
    private bool IsStaffOnly = false;
    public override ModelViewViewModel MVVM { get; set; }
    public AssignmentModelViewPage(AssignmentDetailDTO assignmentDetailViewModel,
         bool _IsStaffOnly)
    {
        this.OriginalViewModel = JsonConvert.SerializeObject(assignmentDetailViewModel, AppConfig.JsonSerializerSettings);
        this.IsStaffOnly = _IsStaffOnly;

        Reset();
    }

    protected override void Reset()
    {
        var deserializedModel = JsonConvert.DeserializeObject<AssignmentDetailDTO>(this.OriginalViewModel, AppConfig.JsonSerializerSettings);

        this.Title = "Assignment Details";

        this.MVVM = new AssignmentViewModel
        {
            ModelPK = deserializedModel.AssignmentId.ToString(),
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
            DisplayHelper = this,
            HostModelViewPage = this,
            AssignmentDetailViewModel = deserializedModel,
            RootView = new AssignmentView(deserializedModel),
            RootViewReadOnly = new AssignmentViewReadOnly(deserializedModel)
        };

        RegisterRootViewEvents(deserializedModel);

        // ShowStatusButton is only ever set to true here, so a non-staff role keeps whatever value
        // the base page gives it.
        if (StaticReferences.IsCurrentRoleAStaffRole)
        {
            this.ShowStatusButton = true;
        }

        this.HideSaveButton = true;
        // The editable view starts disabled. Only the new-assignment branch below turns it on.
        this.MVVM.RootView.IsEnabled = false;

        if (deserializedModel.IsNewAssignment)
        {
            this.MVVM.RootView.IsEnabled = true;
            this.HideEditDiscardButton = true;
            this.HideDeleteButton = true;
            this.IsNewModel = true;
        }

        // This check runs last, so it overrides the new-assignment branch. For example, when the
        // caller passes false for a new assignment, the root view stays enabled but save, edit and
        // delete are all hidden.
        if (!this.IsStaffOnly)
        {
            this.HideEditDiscardButton = true;
            this.HideDeleteButton = true;
            this.HideSaveButton = true;
        }
    }
}
