/*
 * Fetches the grades assigned to the signed-in teacher and turns them into three cascading pickers
 * for school, branch and grade. PreLoadData fills the shared collections from the server response
 * and must run before the pickers offer any choices. Picking a school rebuilds the branch list,
 * and picking a branch rebuilds the grade list, each time filtering the full AllGrades list.
 * Tapping the confirm control asks the host page to prepare its hub communication and then closes
 * this modal.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Helpers;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.Pages.Pickup;

public partial class TeacherSchoolPickupDialoguePage : ContentPage
{
    /// <summary>
    /// Page that opened this dialog, told to prepare its hub communication when the dialog closes.
    /// </summary>
    TeacherSchoolPickupPage hostTeacherSchoolPickupPage;

    private bool IsGradeSelected => mainGradePicker.SelectedIndex != -1;
    /// <summary>
    /// Null when nothing is selected, because SelectedItem is then null and the as-cast passes it
    /// through.
    /// </summary>
    public Grade SelectedGrade => mainGradePicker.SelectedItem as Grade;
    public Branch SelectedBranch => mainBranchPicker.SelectedItem as Branch;

    ObservableCollection<School> Schools = [];
    ObservableCollection<Branch> Branches = [];
    ObservableCollection<Grade> Grades = [];
    /// <summary>
    /// Full server list kept unfiltered, so every school or branch filter starts again from all
    /// grades.
    /// </summary>
    ObservableCollection<Grade> AllGrades = [];
    public TeacherSchoolPickupDialoguePage(TeacherSchoolPickupPage teacherSchoolPickupPage)
    {
        InitializeComponent();

        // The pickers stay bound to these collections, so later refreshes fill them in place.
        mainSchoolPicker.ItemsSource = Schools;
        mainBranchPicker.ItemsSource = Branches;
        mainGradePicker.ItemsSource = Grades;
        hostTeacherSchoolPickupPage = teacherSchoolPickupPage;
    }

    public async Task<bool> PreLoadData()
    {
        string token = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

        var response = await StaticReferences.HttpCommsObject.GetEntity<List<Grade>>("Teachers/GetGradesForTeacher", token);
        // A null Object returns false and leaves every picker empty.
        if (response.Object != null)
        {
            List<Grade> receivedGrades = response.Object;
            SchoolHelper.GetDistinctSchools(Schools, receivedGrades);
            SchoolHelper.GetDistinctBranches(Branches, receivedGrades);
            AppHelper.RefreshCollection(Grades, receivedGrades, true);
            AppHelper.RefreshCollection(AllGrades, receivedGrades, true);

            // With a single school there is nothing to choose, so its layout is hidden.
            if (Schools.Count == 1)
            {
                mainSchoolsLayout.IsVisible = false;
                mainSchoolPicker.SelectedIndex = 1;
            }

            if (Branches.Count == 1)
            {
                mainBranchesLayout.IsVisible = false;
                mainBranchPicker.SelectedIndex = 1;
            }

            //Hacky way to avoid requiring the sennder to select the branch. Since the picker's first index contains an empty space
            //Setting the index to 0 would ensure that the picker contains an empty data.
            mainGradePicker.SelectedIndex = 0;

            return true;
        }

        return false;
    }

    private void mainSchoolPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (mainSchoolPicker.SelectedIndex != -1)
        {
            mainBranchPicker.IsVisible = true;
            var selectedSchool = mainSchoolPicker.SelectedItem as School;
            // Keeps the grades whose branch belongs to the chosen school; Branches is rebuilt from
            // them.
            List<Grade> auxGrades = [.. AllGrades.Where(g => g.Branch.SchoolId == selectedSchool.Id)];
            SchoolHelper.GetDistinctBranches(Branches, auxGrades);
        }
    }

    private void mainBranchPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (mainBranchPicker.SelectedIndex != -1)
        {
            mainGradePicker.IsVisible = true;
            var auxSchool = mainBranchPicker.SelectedItem as Branch;
            List<Grade> auxGrades = [.. AllGrades.Where(g => g.Branch.Id == auxSchool.Id)];
            // Narrows the grade picker to grades of the selected branch.
            AppHelper.RefreshCollection(Grades, auxGrades, true);
        }
    }

    async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {

        // Runs before the modal is popped.
        hostTeacherSchoolPickupPage.PrepareHubComms();
        await Shell.Current.Navigation.PopModalAsync();
    }
}
