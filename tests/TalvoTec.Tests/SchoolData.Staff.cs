using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;

namespace TalvoTec.Tests;

/// <summary>
/// What the staff jobs need besides the people data: the teacher roles a teacher may hold in a
/// class (master data of the real server, which the grade info page lists) and a parent of the
/// branch (a role record that is no staff), posted by the school's back office as the rest of SchoolData.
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
        return people;
    }
}
