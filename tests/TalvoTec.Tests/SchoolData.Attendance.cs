using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using Newtonsoft.Json.Linq;

namespace TalvoTec.Tests;

/// <summary>
/// What the attendance and class test jobs need beyond the school's master data, posted through
/// the stand-in's own API as a school's back office would: the branch's terms (its app policy),
/// a subject's test categories (and the grade's subject), and two students of Grade 1 A. (The app's own path for an
/// administrator to register a student, Student Info, does not reach its form on this build.)
/// </summary>
public static partial class SchoolData
{
    public static readonly string[] Students = ["Ali Raza", "Sara Noor"];

    /// <summary>Returns the grade's id and the students' ids.</summary>
    public static async Task<(int GradeId, int[] StudentIds)> PostClassroom(string address, Posted school)
    {
        var (comms, jwt) = await BackOffice(address);

        async Task<JArray> All(string collection) => JArray.Parse((await comms.GetEntityAsJSON(collection, jwt)).Object);
        var policy = (JObject)(await All("AppPolicies")).First(p => (int)p["BranchId"] == school.BranchId);
        policy["TermTypeForBranches"] = new JArray(new JObject { ["SchoolTerm"] = "Term1", ["DisplayName"] = "First Term", ["BranchId"] = school.BranchId });
        await comms.PutEntity(policy, "AppPolicies/" + Id(policy), jwt);

        // The school's own Mathematics (the last posted) is the one subject its grade teaches.
        var subject = (JObject)(await All("Subjects")).Last(s => (string)s["Name"] == "Mathematics");
        subject["ClassTestCategories"] = new JArray(new JObject
        {
            ["EnumKey"] = "ModelsSharedProject.DataModels.Custom.Enums.ClassTestGeneralCategories.WeeklyTest", ["EnumDisplayName"] = "Weekly Test",
        });
        await comms.PutEntity(subject, "Subjects/" + Id(subject), jwt);

        var grade = (JObject)(await All("Grades")).First(g => (int)g["BranchId"] == school.BranchId);
        int gradeId = Id(grade);
        grade["SubjectIds"] = new JArray(Id(subject));
        await comms.PutEntity(grade, "Grades/" + gradeId, jwt);
        var ids = new List<int>();
        foreach (var name in Students)
        {
            var student = new { GradeId = gradeId, PersonalDetail = new { FirstName = name.Split(' ')[0], LastName = name.Split(' ')[1] } };
            ids.Add(int.Parse(await (await comms.PostEntity(student, "Students", jwt)).Content.ReadAsStringAsync()));
        }
        return (gradeId, ids.ToArray());
    }

    private static int Id(JObject record) => (int?)record["Id"] is > 0 ? (int)record["Id"] : (int)record["ModelId"];
}
