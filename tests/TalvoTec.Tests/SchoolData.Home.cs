using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace TalvoTec.Tests;

public static partial class SchoolData
{
    public record HomeCodes(string ParentCode, string AccountantCode, string AuditorCode);

    /// <summary>
    /// The parent, accountant and auditor a school registers in the branch of <paramref name="school"/>,
    /// each with the code the school hands out (as its back office posts them).
    /// </summary>
    public static async Task<HomeCodes> PostHomeRoles(string address, Posted school)
    {
        var (comms, jwt) = await BackOffice(address);
        async Task Add(string collection, object record) => await comms.PostEntity(record, collection, jwt);

        var codes = new HomeCodes(StaffMember.NewStaffAuthCode(), StaffMember.NewStaffAuthCode(), StaffMember.NewStaffAuthCode());
        var branches = new[] { new { Id = school.BranchId } };
        await Add("Parents", new { FirstName = "Pam", LastName = "Shah", ContactNumber = "03001234567", AuthCode = codes.ParentCode, BranchId = school.BranchId });
        await Add("Accountants", new { FirstName = "Asad", LastName = "Raza", ContactNumber = "03001234567", AuthCode = codes.AccountantCode, Branches = branches });
        await Add("Auditors", new { FirstName = "Aisha", LastName = "Noor", ContactNumber = "03001234567", AuthCode = codes.AuditorCode, Branches = branches });
        return codes;
    }
}
