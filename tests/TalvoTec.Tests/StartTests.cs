namespace TalvoTec.Tests;

/// <summary>
/// The program's start, run as a person runs it: the host builds the app through MauiProgram and
/// prints the page shown.
/// </summary>
public class StartTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public StartTests(HostSession session) => this.session = session;

    private static string FirstScreen(string output) => output.Split("\n> ")[0];

    [Fact]
    public async Task AFreshDeviceShowsTheWelcomeStoryBoardAndASignedInOneItsHomePage()
    {
        var device = HostSession.NewDevice();
        var fresh = await session.Run(device, "show");
        Assert.Contains("== WelcomePage", FirstScreen(fresh));
        Assert.Contains("This walkthrough will help you set up an account.", fresh);

        var firstUse = await session.Run(device, [.. HostSession.FirstUse("ann@example.com"), "wait 1500"]);
        Assert.Contains("== GeneralUserHomePage", firstUse);

        var again = await session.Run(device, "show");
        Assert.Contains("== GeneralUserHomePage", FirstScreen(again));
    }
}
