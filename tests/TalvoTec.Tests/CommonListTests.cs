namespace TalvoTec.Tests;

/// <summary>
/// The common search, refresh and sort bar (SearchBarWithRefreshAndSort) on the list that uses it,
/// the auditor's branch dashboard, run through the host against the stand-in.
/// </summary>
public class CommonListTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public CommonListTests(HostSession session) => this.session = session;

    [Fact]
    public async Task TheDashboardsListSortsByNameBothWaysAndIsSearchedByName()
    {
        var school = await SchoolData.Post(session.Address);
        var codes = await SchoolData.PostHomeRoles(session.Address, school);
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("sorter@example.com"),
            .. HostSession.ClaimCodes(codes.AuditorCode),
            "tap sortImage", "Ascending by Name", "tap [0]", "Cancel",
            "tap sortImage", "Descending by Name", "tap [0]", "Cancel",
            "type mainSearchEntry RWP", "tap refreshImage"]);

        Assert.Contains("[action sheet] Choose Sort Option", output);
        Assert.Contains("[action sheet] Choose Options for FSB-Campus", output.Split("> Ascending by Name")[1].Split("> tap sortImage")[0]);
        Assert.Contains("[action sheet] Choose Options for RWP-Campus", output.Split("> Descending by Name")[1]);
        Assert.Contains("items(1)", output.Split("> type mainSearchEntry RWP")[1]);
    }
}
