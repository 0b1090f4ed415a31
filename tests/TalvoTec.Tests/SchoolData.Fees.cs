using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;

namespace TalvoTec.Tests;

public static partial class SchoolData
{
    /// <summary>
    /// The school of <see cref="Post"/> with a second grade (Grade 2, level 2) in its branch and an
    /// accountant (Aziz Raza) whose code is returned: what the fee jobs need.
    /// </summary>
    public static async Task<(Posted School, string AccountantCode)> PostForFees(string address)
    {
        var school = await Post(address);
        var comms = new HttpComms(address.TrimEnd('/') + "/api/", AuthenticationTypes.VirtualUserRegistrationCode);
        string office = $"office-{Guid.NewGuid():N}@example.com";
        await comms.RegisterUser(new RegisterBindingModel { Username = office, Email = office, Password = "Office#1", ConfirmPassword = "Office#1" });
        string jwt = (await comms.GetNewToken(office, "Office#1")).Token;

        await comms.PostEntity(new { Name = "Grade 2", SectionName = "A", Level = "2", BranchId = school.BranchId }, "Grades", jwt);
        string accountantCode = StaffMember.NewStaffAuthCode();
        await comms.PostEntity(new { FirstName = "Aziz", LastName = "Raza", ContactNumber = "03001234567", AuthCode = accountantCode, Branches = new[] { new { Id = school.BranchId } } }, "Accountants", jwt);
        return (school, accountantCode);
    }
}
