/*
 * Lets the user pick which of a branch's grades a teacher is linked to, within one school. The
 * constructor binds the list to Grades once. PopulateGrades fills Grades with one switch item per
 * grade and pre-ticks the grades a saved teacher already has. SelectedGrades reads the ticked
 * items back as Grade models. The show-all switch moves between the full list and the ticked items
 * only, and FreezeUI and UnFreezeUI turn input to the whole grid off and on.
 */
using System.Collections.ObjectModel;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Interfaces;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Helpers;

namespace TalvoTec.Custom.Pages.SubViews;

public partial class TeacherView : ContentView, IFreezableView
{
    public string SchoolName { get; set; }
    /// <summary>
    /// Casts each selected item's Model back to Grade, so any item whose Model is not a Grade gives
    /// a null entry.
    /// </summary>
    public List<Grade> SelectedGrades => mainGradesListView.SelectedItems.Select(l => l.Model as Grade).ToList();

    public Teacher Model { get; set; }
    public ObservableCollection<ListInfoAppViewModel> Grades { get; set; } = new();

    public TeacherView(Teacher model, string schoolName)
    {
        InitializeComponent();
        Model = model;
        schoolLabel.Text = "School : " + schoolName;
        SchoolName = schoolName;
        // Since the binding is set here once, PopulateGrades only has to refresh Grades in place.
        mainGradesListView.ItemsSource = Grades;
    }

    public void PopulateGrades(Branch branch)
    {
        mainGradesListView.IsEnabled = true;

        List<ListInfoAppViewModel> items = new();

        foreach (Grade grade in branch.Grades)
        {
            // The first colour tuple whose name appears inside the grade name wins. With no match
            // the button stays black and its text falls back to the initials plus the section.
            Tuple<Color, string>? itemColor = SchoolHelper.ColorsNameTupleArray.Where(c => grade.Name.Contains(c.Item2)).FirstOrDefault();
            Color color = Colors.Black;
            string? gradeName = "";

            if (itemColor != null)
            {
                color = itemColor.Item1;
                gradeName = grade.Initials;
            }
            else
            {
                gradeName = grade.Initials + grade.SectionName;
            }

            // Keeps at most two characters, so initials "G1" with section "A" give "G1A", which is
            // cut to "G1".
            gradeName = string.Join("", gradeName.Take(2));

            // A teacher with Id 0 is unsaved and starts with nothing ticked. Otherwise a grade is
            // ticked when its Id appears in TeacherGradeInfos.
            items.Add(new()
            {
                Description = grade.Name,
                IsBackgroudHighLightEnabled = false,
                IsSwitchEnabled = true,
                IsSelected = Model.Id != 0 ? Model.TeacherGradeInfos.Select(x => x.GradeId).Contains(grade.Id) : false,
                Model = grade,
                DescriptionFontSizeStr = "Medium",
                IsImageVisible = false,
                ButtonText = gradeName.ToUpper(),
                ButtonBackgroundColor = color,
                ButtonWidth = 70,
                ButtonHeight = 70,
                ButtonCornerRadius = 70,
                ItemViewCustomization = ModelsSharedProject.DataModels.Custom.Enums.ItemViewCustomizations.ShowSwitch,
            });
        }

        AppHelper.RefreshCollection(Grades, items, true);

        // For a saved teacher, turning the switch off raises Toggled when the value changes.
        // ShowAllDataSwitch_Toggled then opens the list showing only the pre-ticked grades.
        if (Model.Id != 0)
        {
            ShowAllDataSwitch.IsToggled = false;
        }

        mainGradesListView.IsVisible = true;
    }

    private void ShowAllDataSwitch_Toggled(object sender, ToggledEventArgs e)
    {
        if (e.Value)
        {
            mainGradesListView.Reset();
        }
        else
        {
            mainGradesListView.ShowSelectedDataOnly();
        }
    }

    public void FreezeUI()
    {
        // Turning off mainGrid blocks input to all of its children, including the list and the
        // switch.
        mainGrid.IsEnabled = false;
    }

    public void UnFreezeUI()
    {
        mainGrid.IsEnabled = true;
    }
}
