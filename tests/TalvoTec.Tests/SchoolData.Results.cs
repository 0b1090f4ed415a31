using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using Newtonsoft.Json.Linq;

namespace TalvoTec.Tests;

/// <summary>
/// What the subject and class result jobs need beyond a classroom (PostClassroom), posted through
/// the stand-in's own API as a school's back office would: the branch's result categories (school
/// master data the app only reads, SubjectResults/GetResultCategories), a second subject of the
/// grade, English (with its test categories), which has no class test, a second term (Second Term) of the branch, and a
/// parent whose child is Ali Raza. Returns the school and the parent's code.
/// </summary>
public static partial class SchoolData
{
    public static readonly string[] ResultCategories = ["Term Result", "Monthly"];

    public static async Task<(Posted School, string ParentCode)> PostForResults(string address)
    {
        var school = await Post(address);
        var (gradeId, studentIds) = await PostClassroom(address, school);
        var (comms, jwt) = await BackOffice(address);
        foreach (var name in ResultCategories)
        {
            await comms.PostEntity(new { Name = name, BranchId = school.BranchId }, "ResultCategories", jwt);
        }
        int english = int.Parse(await (await comms.PostEntity(new
        {
            Name = "English", ShortName = "Eng",
            ClassTestCategories = new[] { new { EnumKey = "ModelsSharedProject.DataModels.Custom.Enums.ClassTestGeneralCategories.WeeklyTest", EnumDisplayName = "Weekly Test" } },
        }, "Subjects", jwt)).Content.ReadAsStringAsync());
        var grade = JObject.Parse((await comms.GetEntityAsJSON("Grades/" + gradeId, jwt)).Object);
        ((JArray)grade["SubjectIds"]).Add(english);
        await comms.PutEntity(grade, "Grades/" + gradeId, jwt);
        var policy = (JObject)JArray.Parse((await comms.GetEntityAsJSON("AppPolicies", jwt)).Object).First(p => (int)p["BranchId"] == school.BranchId);
        ((JArray)policy["TermTypeForBranches"]).Add(new JObject { ["SchoolTerm"] = "Term2", ["DisplayName"] = "Second Term", ["BranchId"] = school.BranchId });
        await comms.PutEntity(policy, "AppPolicies/" + Id(policy), jwt);

        string parentCode = ModelsSharedProject.DataModels.Custom.Abstract.StaffMember.NewStaffAuthCode();
        int parentId = int.Parse(await (await comms.PostEntity(new { FirstName = "Pam", LastName = "Raza", ContactNumber = "03001234567", AuthCode = parentCode, BranchId = school.BranchId }, "Parents", jwt)).Content.ReadAsStringAsync());
        var ali = JObject.Parse((await comms.GetEntityAsJSON("Students/" + studentIds[0], jwt)).Object);
        ali["ParentId"] = parentId;
        await comms.PutEntity(ali, "Students/" + studentIds[0], jwt);
        return (school, parentCode);
    }
}
