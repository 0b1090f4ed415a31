using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;

namespace TalvoTec.Tests;

public static partial class SchoolData
{
    /// <summary>A parent the school registered in its branch, as its back office would; returns the code handed to the parent.</summary>
    public static async Task<string> PostParent(string address, int branchId, string firstName)
    {
        var comms = new HttpComms(address.TrimEnd('/') + "/api/", AuthenticationTypes.VirtualUserRegistrationCode);
        string office = $"office-{Guid.NewGuid():N}@example.com";
        await comms.RegisterUser(new RegisterBindingModel { Username = office, Email = office, Password = "Office#1", ConfirmPassword = "Office#1" });
        string jwt = (await comms.GetNewToken(office, "Office#1")).Token;
        string code = ModelsSharedProject.DataModels.Custom.Abstract.StaffMember.NewStaffAuthCode();
        await comms.PostEntity(new { FirstName = firstName, LastName = "Shah", ContactNumber = "03001234567", AuthCode = code, BranchId = branchId }, "Parents", jwt);
        return code;
    }
}
