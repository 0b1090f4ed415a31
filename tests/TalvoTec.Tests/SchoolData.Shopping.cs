using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;

namespace TalvoTec.Tests;

/// <summary>
/// What the shopping, tuition and learning jobs read and only the real server holds: the store's
/// books (a publisher's data, posted to Products/Books), the tiles open to users outside a branch,
/// the online store managers (Users/ValidateStoreAdmin, by username) and the professions a tutor
/// picks from (Helper/Professions).
/// </summary>
public static partial class SchoolData
{
    /// <summary>Order Books, AI Assistant, Revise Topics, Search Tutors and Tutoring Sessions on the general user's home page.</summary>
    public static readonly int[] GeneralUserModules = [8, 13, 32, 33, 34];

    public static async Task PostStore(string address, params string[] storeManagers)
    {
        var comms = new HttpComms(address.TrimEnd('/') + "/api/", AuthenticationTypes.VirtualUserRegistrationCode);
        string office = $"store-{Guid.NewGuid():N}@example.com";
        await comms.RegisterUser(new RegisterBindingModel { Username = office, Email = office, Password = "Office#1", ConfirmPassword = "Office#1" });
        string jwt = (await comms.GetNewToken(office, "Office#1")).Token;
        async Task Add(string route, object record) => (await comms.PostEntity(record, route, jwt)).EnsureSuccessStatusCode();

        foreach (int module in AccountModules.Concat(GeneralUserModules)) await Add("AllowedModulesForNonBranchUsers", new AppModule { LogicalId = module });
        await Add("Products/Books", new Book { Title = "Oxford Mathematics 1", UnitPrice = 850, ImageURL = "book1.png", BookType = BookType.Book });
        await Add("Products/Books", new Book { Title = "English Reader 1", UnitPrice = 600, ImageURL = "book2.png", BookType = BookType.Workbook });
        foreach (string manager in storeManagers) await Add("Users/ValidateStoreAdmin", new { Username = manager });
        await Add("Helper/Professions", new { ProfessionType = "Tutor", Qualifications = new[] { new { Id = 501, Name = "BSc Mathematics" }, new { Id = 502, Name = "MSc Physics" } } });
    }
}
