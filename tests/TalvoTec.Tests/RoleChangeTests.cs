namespace TalvoTec.Tests;

/// <summary>
/// A role change in the same run, seen on the Accounts tab: its tiles follow the current role
/// each time the tab is opened again (the page's NavigatedTo).
/// </summary>
public class RoleChangeTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public RoleChangeTests(HostSession session) => this.session = session;

    [Fact]
    public async Task TheAccountsTabOffersTheFamilyLinkOnceTheUserSwitchesToTheParentRole()
    {
        var school = await SchoolData.Post(session.Address);
        string parentCode = await SchoolData.PostParent(session.Address, school.BranchId, "Fay");
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("fay@example.com"),
            .. HostSession.ClaimCodes(school.TeacherCode, parentCode),
            "tap Accounts", "tap Home", "tap Switch Roles", "Parent", "wait 1000", "tap Accounts", "tap Share Family Link"]);

        var asTeacher = output.Split("> tap Accounts")[2].Split("> tap Home")[0];
        Assert.Contains("== AccountInfoHomePage", asTeacher);
        Assert.DoesNotContain("Share Family Link", asTeacher);
        var asParent = output.Split("> tap Accounts")[^1];
        Assert.Contains("Label #mainLabel \"Share Family Link\"", asParent.Split("> tap Share Family Link")[0]);
        Assert.Contains("== FamilyLinkSharingOptionsPage", asParent.Split("> tap Share Family Link")[1]);
    }
}
