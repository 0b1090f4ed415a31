/*
 * Registers a fresh back-office account on the server at the given address, then posts two grades
 * into the school's branch and three books tied to those grades by the ids the server returns.
 */
using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;

namespace TalvoTec.Tests;

/// <summary>
/// What the bundle job reads and only the real server holds: two more grades of the school's
/// branch and a publisher's books for them (posted to Products/Books with the GradeId they are for).
/// </summary>
public static partial class SchoolData
{
    public static async Task PostBundleBooks(string address, Posted school)
    {
        var comms = new HttpComms(address.TrimEnd('/') + "/api/", AuthenticationTypes.VirtualUserRegistrationCode);
        // A new Guid gives each call its own username and email.
        string office = $"publisher-{Guid.NewGuid():N}@example.com";
        await comms.RegisterUser(new RegisterBindingModel { Username = office, Email = office, Password = "Office#1", ConfirmPassword = "Office#1" });
        string jwt = (await comms.GetNewToken(office, "Office#1")).Token;
        // Add reads the response body as the new record's id, so a body that is not an integer
        // makes int.Parse throw.
        async Task<int> Add(string route, object record) =>
            int.Parse(await (await comms.PostEntity(record, route, jwt)).Content.ReadAsStringAsync());

        // Posts the five GeneralUserModules ids as modules that users outside a branch may open.
        foreach (int module in GeneralUserModules) await Add("AllowedModulesForNonBranchUsers", new AppModule { LogicalId = module });
        int grade2 = await Add("Grades", new { Name = "Grade 2", SectionName = "B", Level = "2", BranchId = school.BranchId });
        int grade3 = await Add("Grades", new { Name = "Grade 3", SectionName = "A", Level = "3", BranchId = school.BranchId });
        // The books take their GradeId from the ids returned above, so the grades must be posted
        // first. Grade 2 gets a Book and a Workbook, and Grade 3 gets one Book.
        await Add("Products/Books", new { Title = "Maths Today 2", UnitPrice = 700, ImageURL = "m2.png", BookType = BookType.Book, GradeId = grade2 });
        await Add("Products/Books", new { Title = "Maths Practice 2", UnitPrice = 250, ImageURL = "p2.png", BookType = BookType.Workbook, GradeId = grade2 });
        await Add("Products/Books", new { Title = "Reading Tree 3", UnitPrice = 900, ImageURL = "r3.png", BookType = BookType.Book, GradeId = grade3 });
    }
}
