using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;

namespace TalvoTec.Tests;

public static partial class SchoolData
{
    public record Pupils(int GradeId, string[] Names, string ParentCode);

    /// <summary>
    /// A branch's grade with its full name and level (as the real server keeps them), and two
    /// students enrolled in it, children of a parent the branch registered, posted as a school's back office would.
    /// </summary>
    public static async Task<Pupils> PostPupils(string address, int branchId)
    {
        var (comms, jwt) = await BackOffice(address);

        async Task<int> Add(string collection, object record) =>
            int.Parse(await (await comms.PostEntity(record, collection, jwt)).Content.ReadAsStringAsync());

        int gradeId = await Add("Grades", new { Name = "Grade 3", Fullname = "Grade 3 - C", SectionName = "C", Level = "3", GradeLevel = "3", BranchId = branchId });
        string parentCode = ModelsSharedProject.DataModels.Custom.Abstract.StaffMember.NewStaffAuthCode();
        int parentId = await Add("Parents", new { FirstName = "Pam", LastName = "Shah", ContactNumber = "03001234567", AuthCode = parentCode, BranchId = branchId });
        string[] names = ["Sam Shah", "Lia Shah"];
        foreach (var name in names)
        {
            await Add("Students", new { Name = name, GradeId = gradeId, GradeName = "Grade 3", BranchId = branchId, BranchName = "Main Campus", BranchSchoolName = "Hill School", ParentId = parentId });
        }
        return new Pupils(gradeId, names, parentCode);
    }
}
