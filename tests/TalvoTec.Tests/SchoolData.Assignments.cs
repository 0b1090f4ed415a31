using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using Newtonsoft.Json.Linq;

namespace TalvoTec.Tests;

/// <summary>
/// What the assignment jobs need besides the school's master data: a second subject (English)
/// taught in Grade 1 A with Mathematics, the parent's code, and, when named, a pupil of Grade 1 A
/// (the parent's child), posted by the school's back office as the rest of SchoolData.
/// </summary>
public static partial class SchoolData
{
    public record AssignmentsPosted(Posted School, string ParentCode, int GradeId);

    public static async Task<AssignmentsPosted> PostForAssignments(string address, string pupil = null)
    {
        var school = await Post(address);
        var codes = await PostHomeRoles(address, school);
        var (comms, jwt) = await BackOffice(address);

        async Task<JArray> All(string collection) => JArray.Parse((await comms.GetEntityAsJSON(collection, jwt)).Object);
        int english = int.Parse(await (await comms.PostEntity(new { Name = "English", ShortName = "Eng" }, "Subjects", jwt)).Content.ReadAsStringAsync());
        int mathematics = Id((JObject)(await All("Subjects")).Last(s => (string)s["Name"] == "Mathematics"));
        var grade = (JObject)(await All("Grades")).First(g => (int)g["BranchId"] == school.BranchId);
        int gradeId = Id(grade);
        grade["SubjectIds"] = new JArray(mathematics, english);
        await comms.PutEntity(grade, "Grades/" + gradeId, jwt);
        if (pupil is not null)
        {
            int parentId = Id((JObject)(await All("Parents")).First(p => (string)p["AuthCode"] == codes.ParentCode));
            var student = new { GradeId = gradeId, ParentId = parentId, PersonalDetail = new { FirstName = pupil.Split(' ')[0], LastName = pupil.Split(' ')[1] } };
            await comms.PostEntity(student, "Students", jwt);
        }
        return new AssignmentsPosted(school, codes.ParentCode, gradeId);
    }
}
