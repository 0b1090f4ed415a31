using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Abstract;
using Newtonsoft.Json.Linq;

namespace TalvoTec.Tests;

public static partial class SchoolData
{
    public record Family(string ParentCode, int ParentId, string[] Children, int[] ChildIds, int GradeId);

    /// <summary>
    /// A parent the school registered in its branch (Pam Shah) with two children in its Grade 1 A
    /// (Sam and Lia Shah, one family), posted as its back office would: each student names its
    /// parent's record (ParentId), as the real server's Parent.Students holds them.
    /// </summary>
    public static async Task<Family> PostFamily(string address, Posted school)
    {
        var (comms, jwt) = await BackOffice(address);
        async Task<int> Add(string collection, object record) =>
            int.Parse(await (await comms.PostEntity(record, collection, jwt)).Content.ReadAsStringAsync());

        var grade = (JObject)JArray.Parse((await comms.GetEntityAsJSON("Grades", jwt)).Object).First(g => (int)g["BranchId"] == school.BranchId);
        int gradeId = Id(grade);
        string code = StaffMember.NewStaffAuthCode(), familyId = Guid.NewGuid().ToString("N");
        int parentId = await Add("Parents", new { FirstName = "Pam", LastName = "Shah", ContactNumber = "03001234567", AuthCode = code, BranchId = school.BranchId });
        string[] children = ["Sam Shah", "Lia Shah"];
        var ids = new List<int>();
        foreach (var name in children)
        {
            ids.Add(await Add("Students", new { GradeId = gradeId, ParentId = parentId, FamilyId = familyId,
                PersonalDetail = new { FirstName = name.Split(' ')[0], LastName = name.Split(' ')[1] } }));
        }
        return new Family(code, parentId, children, ids.ToArray(), gradeId);
    }
}
