using ModelsSharedProject.DataModels.DTOs.AppDTOs.LeaveApplication;

namespace TalvoTec.Custom.Pages.SubViews.LeaveApplications;

/// <summary>
/// Read-only leave application: date, status, grade, attachments, leave dates, reason and details.
/// </summary>
public partial class LeaveApplicationViewReadOnly : ContentView
{
    private LeaveApplicationDetailDTO ViewModel;

    public LeaveApplicationViewReadOnly(LeaveApplicationDetailDTO vm)
    {
        InitializeComponent();
        ViewModel = vm;
        BindingContext = ViewModel;
        mainAttachmentsPanel.mainAttachmentsHandler.InitializeAttachmentsView(ViewModel.Uploads);
    }
}
