/*
 * Tests that drive a new device per test through the shared HostSession and then check the screen
 * transcript. Each role test posts fresh school data first, so it gets its own codes, and claims
 * one or more of them during first use. The transcript is split on echoed "> command" markers so
 * each assertion looks at the screens after a given step.
 */
namespace TalvoTec.Tests;

/// <summary>
/// Jobs of a user with a school role, run through the host against the stand-in, with the
/// school's master data posted first (SchoolData).
/// </summary>
public class SchoolRoleTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public SchoolRoleTests(HostSession session) => this.session = session;

    [Fact]
    public async Task ATeacherCodeClaimedUnderAddRolesLandsOnTheTeacherHomePage()
    {
        var school = await SchoolData.Post(session.Address);
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("tara@example.com"), .. HostSession.ClaimCodes(school.TeacherCode)]);
        Assert.Contains("[alert] Success: New code was linked successfully", output);
        // [^1] takes the text after the last NextButton tap, which is the page shown once claiming
        // is done.
        var home = output.Split("> tap NextButton")[^1];
        Assert.Contains("== TeacherHomePage", home);
        Assert.DoesNotContain("padlock_icon.png", home);
    }

    [Fact]
    public async Task AUserWithTwoRolesSwitchesRoleFromTheMenu()
    {
        var school = await SchoolData.Post(session.Address);
        // The teacher code and the admin code are both claimed, so the Switch Roles menu offers
        // two roles. Each choice is followed by a wait for the new home page to load.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("two@example.com"), .. HostSession.ClaimCodes(school.TeacherCode, school.AdminCode),
            "tap Switch Roles", "Administrator", "wait 1000", "tap Switch Roles", "Teacher", "wait 1000"]);
        var switches = output.Split("> tap Switch Roles");
        // Splitting on a marker that appears twice gives three pieces, which proves there were
        // exactly two role switches.
        Assert.Equal(3, switches.Length);
        Assert.Contains("answer with: Teacher | Administrator | Cancel", switches[1]);
        Assert.Contains("== AdministratorHomePage", switches[1].Split("> Administrator")[1]);
        Assert.Contains("== TeacherHomePage", switches[2].Split("> Teacher")[1]);
    }

    [Fact]
    public async Task SigningOutShowsTheLoginPageWhichRefusesAWrongPasswordAndTakesTheRightOne()
    {
        var school = await SchoolData.Post(session.Address);
        // After logging off, a wrong password is tried first and its alert answered. The second
        // password must then sign the user in to the teacher home page.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("out@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            "tap Accounts", "tap Log Off", "Yes", "wait 500",
            "type LoginPasswordEntry wrongpass1", "tap LoginButton", "OK", "wait 500",
            "type LoginPasswordEntry secret123", "tap LoginButton", "wait 2000"]);
        var signedOut = output.Split("> Yes")[1];
        Assert.Contains("== LoginPage", signedOut.Split("> type LoginPasswordEntry wrongpass1")[0]);
        Assert.Contains("[alert] Login Unsuccessful: Cannot log in with system.", signedOut);
        Assert.Contains("== TeacherHomePage", signedOut.Split("> type LoginPasswordEntry secret123")[1]);
    }

    [Fact]
    public async Task AContactUsMessageReachesTheServer()
    {
        // No school data is posted, because Contact Us and About Us are reached with first use
        // alone.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("ask@example.com"),
            "tap Contact Us", "type detailsEditor Please call me back about fees.", "tap SubmitButton", "Ok", "back", "tap About Us"]);
        Assert.Contains("[alert] Message Sent", output);
        Assert.Contains("== AboutUsPage \"Company Information\"", output);
        lock (session.State.Gate)
        {
            // The message typed in the app must be stored on the server word for word.
            Assert.Contains(session.State.Collection("Users/ContactUs").Values,
                m => SchoolPortalServer.Json.String(m, "Message") == "Please call me back about fees.");
        }
    }
}
