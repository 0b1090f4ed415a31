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
        var comms = new HttpComms(address.TrimEnd('/') + "/api/", AuthenticationTypes.VirtualUserRegistrationCode);
        string office = $"office-{Guid.NewGuid():N}@example.com";
        await comms.RegisterUser(new RegisterBindingModel { Username = office, Email = office, Password = "Office#1", ConfirmPassword = "Office#1" });
        string jwt = (await comms.GetNewToken(office, "Office#1")).Token;
        foreach (var role in new[] { "ClassTeacher", "SubjectTeacher" })
            await comms.PostEntity(new { Name = role }, "TeacherRoles", jwt);
        await comms.PostEntity(new { FirstName = "Pam", LastName = "Shah", ContactNumber = "03001234567",
            AuthCode = ModelsSharedProject.DataModels.Custom.Abstract.StaffMember.NewStaffAuthCode(), BranchId = people.School.BranchId }, "Parents", jwt);
        return people;
    }
}
