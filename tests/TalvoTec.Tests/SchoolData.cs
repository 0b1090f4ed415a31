using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels;

namespace TalvoTec.Tests;

/// <summary>
/// A school's master data, which only the real server holds and the app never creates: posted
/// through the stand-in's own API, as a school's back office would, with the token of an account
/// registered for the purpose. Returns the codes the school hands to its staff.
/// </summary>
public static partial class SchoolData
{
    public record Posted(int SchoolId, int BranchId, string TeacherCode, string AdminCode);

    /// <summary>The Accounts tiles (User Info, Add Roles, Orders, Log Off, Delete Account, Family Link, Payments) that users outside a branch may open.</summary>
    public static readonly int[] AccountModules = [18, 19, 20, 21, 22, 23, 36];

    /// <summary>An account registered for the school's back office, and its token.</summary>
    private static async Task<(HttpComms Comms, string Jwt)> BackOffice(string address)
    {
        var comms = new HttpComms(address.TrimEnd('/') + "/api/", AuthenticationTypes.VirtualUserRegistrationCode);
        string office = $"office-{Guid.NewGuid():N}@example.com";
        await comms.RegisterUser(new RegisterBindingModel { Username = office, Email = office, Password = "Office#1", ConfirmPassword = "Office#1" });
        string jwt = (await comms.GetNewToken(office, "Office#1")).Token;
        return (comms, jwt);
    }

    public static async Task<Posted> Post(string address, string teacherPhone = "03001234567")
    {
        var (comms, jwt) = await BackOffice(address);

        async Task<int> Add<T>(string collection, T record) =>
            int.Parse(await (await comms.PostEntity(record, collection, jwt)).Content.ReadAsStringAsync());

        int schoolId = await Add("Schools", new School { Name = "Hill School" });
        int branchId = await Add("Branches", new Branch { Name = "Main Campus", SchoolId = schoolId, UnusedAppModules = [], Latitude = 33.6844, Longitude = 73.0479, PickupRadius = 500 });
        await Add("Grades", new { Name = "Grade 1", SectionName = "A", Level = "1", BranchId = branchId });
        await Add("Subjects", new Subject { Name = "Mathematics", ShortName = "Math" });
        await Add("AppPolicies", new AppPolicy { BranchId = branchId, BranchFullName = "Hill School - Main Campus" });
        foreach (int module in AccountModules) await Add("AllowedModulesForNonBranchUsers", new AppModule { LogicalId = module });

        var branch = new Branch { Id = branchId, Name = "Main Campus", SchoolId = schoolId };
        string teacherCode = StaffMember.NewStaffAuthCode(), adminCode = StaffMember.NewStaffAuthCode();
        await Add("Teachers", new Teacher { FirstName = "Tara", LastName = "Khan", ContactNumber = teacherPhone, AuthCode = teacherCode, Branches = [branch] });
        await Add("SchoolAdmins", new SchoolAdmin { FirstName = "Adam", LastName = "Ali", ContactNumber = teacherPhone, AuthCode = adminCode, Branches = [branch] });
        return new Posted(schoolId, branchId, teacherCode, adminCode);
    }
}
