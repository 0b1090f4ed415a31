using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;

namespace TalvoTec.Tests;

/// <summary>
/// What the people jobs need besides the school's master data: a second grade in the branch and
/// the branch's pass code for parents (ParentPinCode), which the student screens look the branch
/// up by. Posted by the school's back office, as the rest of SchoolData.
/// </summary>
public static partial class SchoolData
{
    public const string ParentPinCode = "HILL2024";

    public record PeoplePosted(Posted School, int Grade2Id);

    public static async Task<PeoplePosted> PostForPeople(string address)
    {
        var school = await Post(address);
        var (comms, jwt) = await BackOffice(address);

        var grade2 = await comms.PostEntity(new { Name = "Grade 2", SectionName = "B", Level = "2", BranchId = school.BranchId }, "Grades", jwt);
        await comms.PutEntity(new Branch { Id = school.BranchId, Name = "Main Campus", SchoolId = school.SchoolId, UnusedAppModules = [], ParentPinCode = ParentPinCode },
            $"Branches/{school.BranchId}", jwt);
        return new PeoplePosted(school, int.Parse(await grade2.Content.ReadAsStringAsync()));
    }
}
