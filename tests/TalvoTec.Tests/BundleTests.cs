namespace TalvoTec.Tests;

/// <summary>
/// Bundles: a general user picks a school, its grades and gets each grade's book list as a bundle
/// in the cart, run through the host against the stand-in with the school's and publisher's data posted first.
/// </summary>
public class BundleTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public BundleTests(HostSession session) => this.session = session;

    [Fact]
    public async Task AGeneralUserPicksASchoolAndIsShownItsGradesAndMustPickOne()
    {
        var school = await SchoolData.Post(session.Address);
        await SchoolData.PostBundleBooks(session.Address, school);
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("bundle@example.com"),
            "tap book_icon.png", "wait 300", "tap book_bundles.png", "wait 1500", "tap Hill School", "wait 1500", "tap NextButton", "Ok"]);

        Assert.Contains("== BundleStoryBoardPage \"Bundle Ordering\" (modal)", output);
        Assert.Contains("Label \"Hill School\"", output.Split("> tap book_bundles.png")[1]);
        var grades = output.Split("> tap Hill School")[1];
        Assert.Contains("Label #TitleLabel \"Choose Grades\"", grades);
        Assert.Contains("Label \"Grade 2 B\"", grades);
        Assert.Contains("Label \"Grade 3 A\"", grades);
        Assert.Contains("[alert] Selection Needed: Please choose a grade before proceeding.", grades);
    }
}
