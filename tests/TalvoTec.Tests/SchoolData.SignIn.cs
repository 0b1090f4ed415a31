using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;

namespace TalvoTec.Tests;

public static partial class SchoolData
{
    /// <summary>A parent the school registered in its branch, as its back office would; returns the code handed to the parent.</summary>
    public static async Task<string> PostParent(string address, int branchId, string firstName)
    {
        var (comms, jwt) = await BackOffice(address);
        string code = ModelsSharedProject.DataModels.Custom.Abstract.StaffMember.NewStaffAuthCode();
        await comms.PostEntity(new { FirstName = firstName, LastName = "Shah", ContactNumber = "03001234567", AuthCode = code, BranchId = branchId }, "Parents", jwt);
        return code;
    }
}
