using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using Newtonsoft.Json.Linq;

namespace TalvoTec.Tests;

/// <summary>
/// What the staff jobs need besides the people data: the teacher roles a teacher may hold in a
/// class (master data of the real server, which the grade info page lists) and a parent of the
/// branch (a role record that is no staff), posted by the school's back office as the rest of SchoolData.
/// For the data sanity checks, the teachers' grade information (as Teachers Info sets it: Mathematics has two
/// teachers in Grade 1 A, which a second section, Grade 1 C, lacks) and two students of Grade 1 A with a Gender.
/// </summary>
public static partial class SchoolData
{
    public static async Task<PeoplePosted> PostForStaff(string address)
    {
        var people = await PostForPeople(address);
        var (comms, jwt) = await BackOffice(address);
        foreach (var role in new[] { "ClassTeacher", "SubjectTeacher" })
            await comms.PostEntity(new { Name = role }, "TeacherRoles", jwt);
        await comms.PostEntity(new { FirstName = "Pam", LastName = "Shah", ContactNumber = "03001234567",
            AuthCode = ModelsSharedProject.DataModels.Custom.Abstract.StaffMember.NewStaffAuthCode(), BranchId = people.School.BranchId }, "Parents", jwt);

        async Task<int> Add(string route, object record) => int.Parse(await (await comms.PostEntity(record, route, jwt)).Content.ReadAsStringAsync());
        async Task<JArray> All(string collection) => JArray.Parse((await comms.GetEntityAsJSON(collection, jwt)).Object);
        int math = Id((JObject)(await All("Subjects")).Last(s => (string)s["Name"] == "Mathematics")), english = await Add("Subjects", new { Name = "English" });
        int gradeA = Id((JObject)(await All("Grades")).First(g => (int)g["BranchId"] == people.School.BranchId));
        int gradeC = await Add("Grades", new { Name = "Grade 1", SectionName = "C", Level = "1", BranchId = people.School.BranchId });
        int tara = Id((JObject)(await All("Teachers")).First(t => (string)t["AuthCode"] == people.School.TeacherCode));
        int omar = await Add("Teachers", new { FirstName = "Omar", LastName = "Zaidi", ContactNumber = "03007654321",
            AuthCode = ModelsSharedProject.DataModels.Custom.Abstract.StaffMember.NewStaffAuthCode(), BranchId = people.School.BranchId });
        foreach (var (teacher, grade, subjects) in new[] { (tara, gradeA, new[] { math }), (omar, gradeA, new[] { math, english }), (omar, gradeC, new[] { english }) })
            await comms.PostEntity(new { GradeId = grade, Subjects = subjects.Select(id => new { ModelId = id }) }, $"Teachers/UpdateTeacherGradeInfo/{teacher}", jwt);
        foreach (var (first, gender) in new[] { ("Sana", "Female"), ("Bilal", "Male") })
            await Add("Students", new { GradeId = gradeA, Gender = gender, PersonalDetail = new { FirstName = first, LastName = "Mir" } });
        return people;
    }
}
