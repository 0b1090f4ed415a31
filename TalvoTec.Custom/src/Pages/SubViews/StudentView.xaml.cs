/*
 * Cascading School, Branch and Grade pickers on a student form, writing the chosen grade into the
 * Model supplied by the parent. Picking a school fills Branches from its active branches and
 * selects the first one. That change can raise the branch handler, which fills Grades the same
 * way, and the grade handler then updates Model. FreezeUI and UnFreezeUI turn the whole layout on
 * or off.
 */
using TalvoTec.Custom.Interfaces;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Helpers;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.Pages.SubViews;

public partial class StudentView : IFreezableView
{
    // student bound to the form, provided by the parent
    public Student Model { get; set; }

    // view model only for picker bindings
    public ObservableCollection<School> Schools { get; set; } = [];
    public ObservableCollection<Branch> Branches { get; set; } = [];
    public ObservableCollection<Grade> Grades { get; set; } = [];

    // provide existing student or new
    public StudentView(Student model)
    {
        InitializeComponent();

        Model = model;
        // The pickers keep these same collection instances, so the handlers pass them to
        // AppHelper.RefreshCollection rather than assigning a new ItemsSource.
        SchoolPicker.ItemsSource = Schools;
        BranchPicker.ItemsSource = Branches;
        GradePicker.ItemsSource = Grades;
    }

    // refresh Branches based on valid School
    private void SchoolPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        Picker? picker = sender as Picker;

        School school = picker.SelectedItem as School;

        if (SchoolPicker.SelectedIndex != -1)
        {
            BranchPicker.IsEnabled = true;
            AppHelper.RefreshCollection(Branches, school.ActiveBranches.ToList());
            // Selecting index 0 chooses a default branch, so a user who never opens the branch
            // picker still moves the cascade on to grades.
            BranchPicker.SelectedIndex = 0;
        }
        else
            BranchPicker.IsEnabled = false;
    }

    // refresh Grades based on valid Branch
    private void BranchPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        Picker? picker = sender as Picker;

        Branch branch = picker.SelectedItem as Branch;

        // An index of -1 means nothing is selected, so the grade picker is disabled instead of
        // being filled.
        if (BranchPicker.SelectedIndex != -1)
        {
            GradePicker.IsEnabled = true;
            AppHelper.RefreshCollection(Grades, branch.Grades.ToList());
            GradePicker.SelectedIndex = 0;
        }
        else
            GradePicker.IsEnabled = false;
    }

    // refresh grade id for the student
    // for possible skipped branch selection
    private void GradePicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        Picker? picker = sender as Picker;

        if(GradePicker.SelectedIndex != -1)
        {
            // for new
            if (Model.Id == 0)
            {
                Grade grade = picker.SelectedItem as Grade;
                Model.GradeId = grade.Id;
            }
            else
            {
                // An existing student gets the full Grade object, with its Branch and School taken
                // from the other two pickers' current selections.
                Model.Grade = picker.SelectedItem as Grade;
                Model.Grade.Branch = BranchPicker.SelectedItem as Branch;
                Model.Grade.Branch.School = SchoolPicker.SelectedItem as School;
            }
        }
        
    }


    //interface implementations
    public void FreezeUI()
    {
        mainLayout.IsEnabled = false;
    }

    public void UnFreezeUI()
    {
        mainLayout.IsEnabled = true;
    }

}
