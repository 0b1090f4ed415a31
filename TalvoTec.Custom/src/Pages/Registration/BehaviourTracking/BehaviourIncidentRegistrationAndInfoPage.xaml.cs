/*
 * Lists behaviour incidents held by a shared view model and sends add, edit, view, delete and
 * filter actions from the page to it. Adding asks for a grade, then a student, then opens a form
 * whose save callback assigns a local id and group before calling AddIncident. Editing first
 * fetches the incident from the server, then opens the same form with a callback that calls
 * EditIncident. Student roles get a read-only page where tapping a row shows the incident notes in
 * an alert instead.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.ViewModels.BehaviourTracking;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.BehaviourTracking;
using static TalvoTec.Custom.AccountTemplates.StaticReferences;
namespace TalvoTec.Custom.Pages.Registration.BehaviourTracking;

public partial class BehaviourIncidentRegistrationAndInfoPage : ContentPage
{
    BehaviourIncidentRegistrationViewModel ViewModel { get; set; }
    public BehaviourIncidentRegistrationAndInfoPage(BehaviourIncidentRegistrationViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        ViewModel = vm;

        // Students can see incidents but cannot add them, and each incident loaded at this point
        // is marked non-editable.
        if (StaticReferences.IsCurrentRoleAStudentRole)
        {
            AddIncidentButton.IsVisible = false;
            ActionsLabel.IsVisible = false;

            foreach (var i in vm.Incidents)
                i.IsEditable = false;
        }
    }

    private async void OnAddIncidentClicked(object sender, EventArgs e)
    {
        mainActivityIndicator.IsRunning = true;

        var gradeDTO = await StaffRegistrationHelper.PresentGradeOptions(ViewModel.BranchId);
        // A cancelled picker returns null, so the indicator must be stopped here or it would keep
        // spinning.
        if (gradeDTO == null){ mainActivityIndicator.IsRunning = false; return; }

        var studentDTO = await StaffRegistrationHelper.PresentStudentOptionsForTargetGrade(gradeDTO.ModelId);
        if (studentDTO == null) { mainActivityIndicator.IsRunning = false; return; }

        var formVm = new BehaviourIncidentFormViewModel(Navigation, dto =>
        {
            // A new incident's local id is one more than the highest existing incident id, so it
            // stays unique after deletions.
            dto.ModelId = ViewModel.AllIncidents.Select(i => i.ModelId).DefaultIfEmpty().Max() + 1;
            // With ids 3, 5 and 9 the new id is 10, giving group "GRP010". With no incidents,
            // DefaultIfEmpty yields 0, so the id is 1. D3 only pads, so id 1234 gives "GRP1234".
            if (dto.IncidentGroupId == null)
                dto.IncidentGroupId = "GRP" + dto.ModelId.ToString("D3");
            ViewModel.AddIncident(dto);
        }
        ,false, studentDTO.BranchName, studentDTO.BranchSchoolName
        ,groupIds : ViewModel.AllIncidents.Select(i => i.IncidentGroupId).Distinct().ToList()
        );

        // The student details go onto the form's incident after the form is built and before its
        // page is pushed.
        formVm.Incident.StudentName = studentDTO.Name;
        formVm.Incident.StudentId = studentDTO.ModelId;
        formVm.Incident.StudentGrade = gradeDTO.Name;

        // PushAsync completes once the page is shown, not when the form is saved, so the indicator
        // stops while the form is still open.
        await Navigation.PushAsync(new BehaviourIncidentFormPage(formVm, ViewModel.BranchId));

        mainActivityIndicator.IsRunning = false;
    }

    private async void OnEditIncidentClicked(object sender, EventArgs e)
    {
        await FetchAndDisplayIncident(sender);
    }

    /// <summary>
    /// Returns false when the fetch yields nothing or the role is a student. It returns true
    /// otherwise, including when the sender carries no incident. Callers ignore the result.
    /// </summary>
    private async Task<bool> FetchAndDisplayIncident(object sender)
    {
        await Animator.SpongeEffect(sender);
        mainActivityIndicator.IsRunning = true;

        if (sender is View v && v.BindingContext is BehaviourIncidentDto b)
        {
            // The incident is fetched again from the server by its id rather than taken from the
            // list row.
            var incidentDTOGeneric = await HttpCommsObject.GetEntity<BehaviourIncidentDto>("BehaviourIncident/" + b.ModelId, DataBase.MainUserInfoAccount.JWTToken);

            if (incidentDTOGeneric.Object == null) { mainActivityIndicator.IsRunning = false; return false; }

            if (StaticReferences.IsCurrentRoleAStudentRole)
            {
                //display the incident notes
                await Shell.Current.DisplayAlert("Incident Details", incidentDTOGeneric.Object.Notes,"Ok");
                mainActivityIndicator.IsRunning = false;
                return false;// block the editing of the incident
            }



            var incidentDTO = incidentDTOGeneric.Object;

            // The save callback keys the update by the edited dto's own ModelId.
            var formVm = new BehaviourIncidentFormViewModel(Navigation, async dto =>
            {
                await ViewModel.EditIncident(dto.ModelId, dto);
            }, true, incidentDTO.BranchName, incidentDTO.SchoolName, incidentDTO,
            groupIds : ViewModel.AllIncidents.Select(i => i.IncidentGroupId).Distinct().ToList() 
            );

            await Navigation.PushAsync(new BehaviourIncidentFormPage(formVm, ViewModel.BranchId));
        }


        mainActivityIndicator.IsRunning = false;
        return true;
    }

    private async void OnDeleteIncidentClicked(object sender, EventArgs e)
    {
        // Confirmation comes first, and nothing is deleted unless the sender is an ImageButton
        // bound to an incident.
        if (!await Shell.Current.DisplayAlert("Confirmation", "Proceed with deletion?", "yes", "no"))
            return;

        if (sender is ImageButton b && b.BindingContext is BehaviourIncidentDto i)
        {
            ViewModel.DeleteIncident(i);
        }
    }

    private void OnFilterTextChanged(object sender, TextChangedEventArgs e)
    {
        // Null text is turned into an empty string before filtering.
        if (BindingContext is BehaviourIncidentRegistrationViewModel vm)
            vm.FilterIncidents(e.NewTextValue ?? string.Empty);
    }

    /// <summary>
    /// Tapping a row follows the same path as the edit button.
    /// </summary>
    private async void OnIncidentRowTapped(object sender, TappedEventArgs e)
    {
        await FetchAndDisplayIncident(sender);
    }
}
