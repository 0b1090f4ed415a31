/*
 * Lists the grades that have leave applications and opens the details of one chosen application.
 * The constructor takes the applications grouped by grade, wraps each grade in a tappable view
 * model and subscribes to its tap event. GetActualModelsAsListItems hands those view models to the
 * base list, so no grades are fetched here. On a tap, the handler finds that grade's applications
 * and asks the user to pick a student when there is more than one. It then loads the detail page
 * and shows it modally.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using TalvoTec.Custom.ViewModels.Grades;
using TalvoTec.Custom.Pages.Registration;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.ModelViews;
using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Custom.Pages.SubPages;
public class GradeSelectionForLeaveApplicationPage : GradeSelectionPage
{
    /// <summary>
    /// View models built once in the constructor; they serve both as list items and as the source
    /// of tap events.
    /// </summary>
    List<GradeTappedItemViewModel> GradesList;
    List<LeaveApplicationsPerGrade> GradeWiseLeaveApplicationList;
    public GradeSelectionForLeaveApplicationPage(List<LeaveApplicationsPerGrade> gradeWiseLeaveApplicationList, int modelId, int branchId, string role, string dataTemplate) : base(modelId, branchId, role, dataTemplate)
    {
        HideGradeSelectOptionPanels();
        ConfirmButton.IsVisible = false;
        var grades = gradeWiseLeaveApplicationList.Select(la => la.StaffGradeDTO).ToList();
        GradesList = grades.Select(g => new GradeTappedItemViewModel(g)).ToList();
        GradeWiseLeaveApplicationList = gradeWiseLeaveApplicationList;
        foreach (GradeTappedItemViewModel item in GradesList)
        {
            item.GradeTappedEvent += Item_GradeTappedEvent;
        }
    }
    private async void Item_GradeTappedEvent(object? sender, EventArgs e)
    {
        // The tap event passes the grade's ModelId as its sender, so the sender is cast straight
        // to int.
        var gradeId = (int)sender;
        var targetKey = GradesList.Where(g => g.ModelId == gradeId).FirstOrDefault();
        if (targetKey == null) return;
        List<string> studentNames = new();
        int c = 1;
        foreach (var la in GradeWiseLeaveApplicationList.Where(g => g.StaffGradeDTO.ModelId == targetKey.ModelId).FirstOrDefault().LeaveApplicationItemDTOs)
        {
            // Numbered labels keep each entry distinct, so two students with the same name give
            // "1.\tName" and "2.\tName" and still map back to separate positions.
            studentNames.Add(c.ToString() + ".\t" + la.StudentName);
            c++;
        }
        var result = 0;
        // With one student, result stays 0 and that application opens without a prompt.
        if (studentNames.Count > 1)
        {
            string action = "";
            action = await Application.Current.MainPage.DisplayActionSheet("Choose Student", "Cancel", null, studentNames.ToArray());
            if (action == null || action == "Cancel") return;
            // The chosen label's position in studentNames matches the position in
            // LeaveApplicationItemDTOs, since both follow the same order.
            result = studentNames.IndexOf(action);
        }
        var selectedleaveApplication = GradeWiseLeaveApplicationList.Where(g => g.StaffGradeDTO.ModelId == targetKey.ModelId).FirstOrDefault().LeaveApplicationItemDTOs[result];
        // The indicator runs only while the detail page is being fetched and pushed.
        mainActivityIndicator.IsRunning = true;
        var selectedLeaveApplicationPage = await LeaveApplicationRegistrationAndInfoPage.GetSelectedLeaveApplicationPage("LeaveApplications/GetLeaveApplicationDetail/", selectedleaveApplication.ModelId);
        if (selectedLeaveApplicationPage != null) await Shell.Current.Navigation.PushModalAsync(selectedLeaveApplicationPage);
        mainActivityIndicator.IsRunning = false;
    }
    /// <summary>
    /// Returns the grades taken from the supplied applications instead of the staff grades the base
    /// page would load.
    /// </summary>
    protected async override Task<List<ListItemDTO>> GetActualModelsAsListItems()
    {
        return GradesList.Cast<ListItemDTO>().ToList();
    }
}
