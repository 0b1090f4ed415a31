/*
 * Shows only the grades a teacher is already assigned to, as read-only items for one school.
 * PopulateGrades builds the items with the same colour and two-character badge rules as the
 * editable view, but it drops any grade that has no matching TeacherGradeInfos entry. Tapping an
 * item asks the server for that grade's details for this teacher. An OK reply opens them in a
 * modal TeacherGradeInfoPage.
 */
using System.Collections.ObjectModel;
using static TalvoTec.Custom.AccountTemplates.StaticReferences;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Helpers;
using TalvoTec.Custom.Pages.SubPages;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using System.Net;

namespace TalvoTec.Custom.Pages.SubViews;

public partial class TeacherViewReadOnly : ContentView
{
    public string SchoolName { get; set; }
    /// <summary>
    /// Casts each selected item's Model back to Grade, and items whose Model is not a Grade become
    /// null entries.
    /// </summary>
    public List<Grade> SelectedGrades => mainGradesListView.SelectedItems.Select(l => l.Model as Grade).ToList();

    public Teacher Model { get; set; }
    public ObservableCollection<ListInfoAppViewModel> Grades { get; set; } = new();

    public TeacherViewReadOnly(Teacher model, string schoolName)
    {
        InitializeComponent();
        Model = model;
        schoolLabel.Text = "School : " + schoolName;
        SchoolName = schoolName;
        mainGradesListView.ItemsSource = Grades;
    }

    public void PopulateGrades(Branch branch)
    {
        mainGradesListView.IsEnabled = true;

        List<ListInfoAppViewModel> items = new();

        foreach (Grade grade in branch.Grades)
        {
            // Takes the first colour whose name appears in the grade name. With no match the
            // button is black and its text uses the initials plus the section, cut to two
            // characters below.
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

            gradeName = string.Join("", gradeName.Take(2));

            // No Id check is made here, so only linked grades are listed. The items set neither
            // IsSwitchEnabled nor IsSelected.
            if (Model.TeacherGradeInfos.Select(x => x.GradeId).Contains(grade.Id))
            {
                items.Add(new()
                {
                    Description = grade.Name,
                    IsBackgroudHighLightEnabled = false,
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
        }

        AppHelper.RefreshCollection(Grades, items, true);
        mainGradesListView.IsVisible = true;
    }

    private async void mainGradesListView_Tapped(object sender, EventArgs e)
    {
        // LastTappedItem is the item whose tap raised this handler, and its Model is the Grade it
        // was built from.
        var grade = mainGradesListView.LastTappedItem.Model;
        // Builds the route Grades/GetGradeInfo/{gradeId}/{teacherId}/ with a trailing slash, so
        // grade 7 and teacher 3 give "Grades/GetGradeInfo/7/3/". The request carries the main
        // account's JWT.
        var gradeRes = await HttpCommsObject.GetEntity<GradeInfoDTO>("Grades/GetGradeInfo/" + (grade as DataBaseModel).Id.ToString() + "/" + Model.Id.ToString() + "/", DataBase.MainUserInfoAccount!.JWTToken);

        // Any other status code ends the handler without opening a page.
        if (gradeRes.StatusCode == HttpStatusCode.OK)
        {
            GradeInfoDTO gradeInfo = gradeRes.Object;
            // The modal page gets the fetched DTO along with the grade and teacher ids used in the
            // request.
            await Shell.Current.Navigation.PushModalAsync(new TeacherGradeInfoPage(gradeInfo, (grade as DataBaseModel).Id, Model.Id));
        }
    }
}
