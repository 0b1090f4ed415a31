using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;

namespace TalvoTec.Tests;

/// <summary>
/// What the subject and class result jobs need beyond a classroom (PostClassroom): the branch's
/// result categories, school master data the app only reads (SubjectResults/GetResultCategories),
/// posted through the stand-in's own API as a school's back office would.
/// </summary>
public static partial class SchoolData
{
    public static readonly string[] ResultCategories = ["Term Result", "Monthly"];

    public static async Task PostResultCategories(string address, Posted school)
    {
        var comms = new HttpComms(address.TrimEnd('/') + "/api/", AuthenticationTypes.VirtualUserRegistrationCode);
        string office = $"office-{Guid.NewGuid():N}@example.com";
        await comms.RegisterUser(new RegisterBindingModel { Username = office, Email = office, Password = "Office#1", ConfirmPassword = "Office#1" });
        string jwt = (await comms.GetNewToken(office, "Office#1")).Token;
        foreach (var name in ResultCategories)
        {
            await comms.PostEntity(new { Name = name, BranchId = school.BranchId }, "ResultCategories", jwt);
        }
    }
}
