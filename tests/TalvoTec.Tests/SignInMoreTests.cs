/*
 * Drives the app through the shared host session to check account recovery, sharing the family ID
 * and editing the account page. It then reads the session state's outbox, accounts and collections
 * under its Gate lock to confirm what the app sent and stored. Message polls the outbox because
 * the app sends while the host runs. PinTypedFromTheOutbox defers that read until the host reaches
 * the PIN step, so the recovery test can type the real PIN. The Google and Microsoft test runs two
 * fresh devices against one account and checks that only one user record results.
 */
using SchoolPortalServer;

namespace TalvoTec.Tests;

/// <summary>
/// Account recovery, sharing the family link and the account page, run through the host against
/// the stand-in (whose outbox stands in for the SMS and e-mail the app has sent).
/// </summary>
public class SignInMoreTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public SignInMoreTests(HostSession session) => this.session = session;

    /// <summary>The last outbox message to the destination, waited for (the app sends it while the host runs).</summary>
    private string Message(string destination)
    {
        // Polls up to 600 times with a 100 ms pause between attempts, so it waits about a minute
        // before timing out. The sleep sits in the for-increment, so the first check runs at once.
        for (int i = 0; i < 600; i++, Thread.Sleep(100))
        {
            // The outbox is shared with the running host, so it is read only while holding the
            // session's Gate, as every other state read in these tests is.
            lock (session.State.Gate)
            {
                // LastOrDefault takes the newest match, so a later send to the same destination,
                // such as a second PIN, wins over an earlier one.
                var message = session.State.Outbox.LastOrDefault(m => Json.String(m, "Destination") == destination);
                if (message is not null) return Json.String(message, "Message");
            }
        }
        throw new TimeoutException("nothing sent to " + destination);
    }

    /// <summary>Typing the PIN that the app had sent (read when the host gets to this line).</summary>
    private IEnumerable<string> PinTypedFromTheOutbox(string destination)
    {
        // Being an iterator, this body runs only when the host enumerates this element, after the
        // recovery request has gone out. The PIN is taken as the message's last space-separated
        // word.
        yield return "type OTPEntry " + Message(destination).Split(' ')[^1];
    }

    [Fact]
    public async Task ForgotDetailsOnTheLoginPageRecoversTheUsernameAndResetsThePasswordWithThePinSent()
    {
        await SchoolData.Post(session.Address);
        // The first pass through recovery taps recover with an empty field, then recovers the
        // username. The second pass picks password reset and types an all-zero PIN, which must
        // fail before the real one.
        string[] upToThePin = [.. HostSession.FirstUse("rita@example.com"),
            "tap Accounts", "tap Log Off", "Yes", "wait 500",
            "tap Forgot Details?", "tap RecoverButton", "OK",
            "type EmailOrUsernameEntry rita@example.com", "tap RecoverButton", "wait 1000", "OK", "wait 500",
            "tap Forgot Details?", "tap PasswordRadioButton", "type EmailOrUsernameEntry rita@example.com", "tap RecoverButton",
            "type OTPEntry 000000", "tap ConfirmOTPButton", "wait 500", "OK",
            "wait 1000"];
        string[] afterThePin = ["tap ConfirmOTPButton", "wait 500", "OK", "wait 300",
            "type RegistrationPasswordEntry newpass1", "type RegistrationConfirmPasswordEntry newpass2", "tap SubmitButton", "OK",
            "type RegistrationConfirmPasswordEntry newpass1", "tap SubmitButton", "wait 1000", "OK", "wait 500",
            "type LoginPasswordEntry newpass1", "tap LoginButton", "wait 2000"];
        // Concat keeps the sequence lazy, so every command before the PIN is used before the
        // outbox is read. The outbox destination is the account followed by an "/Email" suffix.
        var output = await session.Run(HostSession.NewDevice(), upToThePin.Concat(PinTypedFromTheOutbox("rita@example.com/Email")).Concat(afterThePin));

        // Splitting on the recovery tap gives three parts: before the first tap, the username pass
        // and the password pass, which is why the length must be 3.
        var recovery = output.Split("> tap Forgot Details?");
        Assert.Equal(3, recovery.Length);
        Assert.Contains("== LoginRecoveryStoryBoard", recovery[1]);
        Assert.Contains("[alert] Incorrect Email: Email cannot be empty", recovery[1]);
        Assert.Contains("[alert] Email Sent", recovery[1]);
        Assert.Contains("[alert] Failure: OTP verification failed", recovery[2]);
        Assert.Contains("[alert] Success: OTP successfully verified", recovery[2]);
        Assert.Contains("[alert] Input Error.: Passwords don't match.", recovery[2]);
        Assert.Contains("[alert] Success: Password changed successfully.", recovery[2]);
        // Only the output after the final login tap is checked, so the home page must appear after
        // signing in with the new password.
        Assert.Contains("== GeneralUserHomePage", output.Split("> tap LoginButton")[^1]);
        lock (session.State.Gate)
        {
            // The mismatched confirmation was refused and the retyped one accepted, so the stored
            // password is the one typed first.
            Assert.Equal("newpass1", session.State.Accounts["rita@example.com"].Password);
        }
    }

    [Fact]
    public async Task AParentSharesTheFamilyIdWithAContactUnderAccounts()
    {
        var school = await SchoolData.Post(session.Address);
        string parentCode = await SchoolData.PostParent(session.Address, school.BranchId, "Pam");
        var device = HostSession.NewDevice();
        // The first run registers and claims the parent code. The second run reuses the same
        // device, so it starts already signed in as the parent.
        await session.Run(device, [.. HostSession.FirstUse("pam@example.com"), .. HostSession.ClaimCodes(parentCode)]);
        // The first send tap has an empty field and is refused; the second sends to a contact.
        var output = await session.Run(device, "wait 1500", "tap Accounts", "tap Share Family Link",
            "tap SendIDButton", "Ok", "type MobileOrEmailNumberEntry dan@example.com", "tap SendIDButton", "wait 500", "Ok");

        Assert.Contains("== FamilyLinkSharingOptionsPage", output);
        Assert.Contains("[alert] Incorrect Input: Please enter a valid email address or mobile number.", output);
        Assert.Contains("[alert] Success: Family ID has been shared with contact.", output);
        string familyId;
        lock (session.State.Gate)
        {
            // The family ID is reached from the account's ApplicationUserId, through the matching
            // Users record, to its Family object's FamilyGuid. Single throws if that user is
            // missing or duplicated.
            string userId = session.State.Accounts["pam@example.com"].ApplicationUserId;
            var user = session.State.Collection("Users").Values.Single(u => Json.String(u, "ApplicationUserId") == userId);
            familyId = Json.String((System.Text.Json.Nodes.JsonObject)Json.Property(user, "Family"), "FamilyGuid");
        }
        // Message waits for the app's send, so this holds even if the send lands after the run
        // returns.
        Assert.Equal("Your Family ID is " + familyId, Message("dan@example.com"));
    }

    [Fact]
    public async Task TheAccountPageDiscardsAnEditAndSavesTheNextOne()
    {
        await SchoolData.Post(session.Address);
        // The first edit is typed and then discarded by tapping the same button again. The second
        // edit changes first name, last name and city, and then saves.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("una@example.com"),
            "tap Accounts", "tap user_info.png", "wait 1000",
            "tap EditDiscardButton", "type First Wrong", "tap EditDiscardButton", "wait 1000",
            "tap EditDiscardButton", "type First Una", "type Last Reed", "type City Lahore", "tap SaveUpdateButton", "wait 1000", "OK", "wait 500",
            "tap user_info.png", "wait 1000"]);

        // Index 2 is the output after the second edit tap, the one that discards. It must show the
        // pen icon again and not the discarded name.
        var discarded = output.Split("> tap EditDiscardButton")[2];
        Assert.Contains("pen.png", discarded);
        Assert.DoesNotContain("Wrong", discarded);
        Assert.Contains("[alert] Success: Data updated successfully.", output);
        // The last part is the page reopened after saving, where saved values show as read-only
        // entries.
        var reopened = output.Split("> tap user_info.png")[^1];
        Assert.Contains("== UserModelViewPage", reopened);
        Assert.Contains("Entry \"Una\" (read-only)", reopened);
        Assert.Contains("Entry \"Lahore\" (read-only)", reopened);
        lock (session.State.Gate)
        {
            string userId = session.State.Accounts["una@example.com"].ApplicationUserId;
            var user = session.State.Collection("Users").Values.Single(u => Json.String(u, "ApplicationUserId") == userId);
            // The last name is not among the reopened page's checks, so it is checked in the
            // stored PersonalDetail instead.
            Assert.Equal("Reed", Json.String((System.Text.Json.Nodes.JsonObject)Json.Property(user, "PersonalDetail"), "LastName"));
        }
    }

    [Fact]
    public async Task SigningInWithGoogleRegistersTheAccountAndAnotherDeviceSignsInWithMicrosoftOnTheLoginPage()
    {
        await SchoolData.Post(session.Address);
        const string account = "gina@example.com";
        string[] googleOnAccountOptions = ["tap NextButton", "tap Google", "wait 8000", "show", "Skip For Now"];
        var first = await session.RunAt(null, HostSession.NewDevice(), googleOnAccountOptions, account);
        string userId;
        // The user id is captured after the first device so the second device's result can be
        // compared with it.
        lock (session.State.Gate) userId = session.State.Accounts[account].ApplicationUserId;
        // The second device repeats the Google sign-in, logs off, and then signs in with Microsoft
        // from the login page.
        var second = await session.RunAt(null, HostSession.NewDevice(), [.. googleOnAccountOptions,
            "tap Accounts", "tap Log Off", "Yes", "wait 500", "tap Microsoft", "wait 8000", "show"], account);

        Assert.Contains("/mobileauth/APP_ID_PLACEHOLDER/manual/start/Google/", first);
        Assert.Contains("[alert] Professional Profile Setup", first);
        Assert.Contains("== GeneralUserHomePage", first.Split("> Skip For Now")[1]);
        var onTheLoginPage = second.Split("> tap Microsoft")[1];
        Assert.Contains("/mobileauth/APP_ID_PLACEHOLDER/manual/start/Microsoft/", onTheLoginPage);
        Assert.Contains("== GeneralUserHomePage", onTheLoginPage.Split("> show")[1]);
        lock (session.State.Gate)
        {
            // One account and one user for both devices and both providers.
            Assert.Equal(userId, session.State.Accounts[account].ApplicationUserId);
            // Assert.Single with a predicate fails on zero or two matches, so a duplicate user
            // created by the second sign-in would fail here.
            Assert.Single(session.State.Collection("Users").Values, u => Json.String(u, "ApplicationUserId") == userId);
        }
    }
}
