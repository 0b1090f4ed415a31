/*
 * Registers an account on one device and checks the field errors along the way. It then signs in
 * from a second device, first with a wrong password, which must be refused, and then with the
 * right one. The second device is reused, so the refused attempt runs before the accepted one.
 */
namespace TalvoTec.Tests;

/// <summary>
/// First use and signing in, run through the host against the stand-in.
/// </summary>
public class SignInTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public SignInTests(HostSession session) => this.session = session;

    [Fact]
    public async Task RegisteringChecksItsFieldsAndAnotherDeviceSignsInOnlyWithThePassword()
    {
        // The first tap has an empty field, and the password "abc" fails the length check. The
        // next try fills both password fields, which registration needs.
        var first = await session.Run(HostSession.NewDevice(),
            "tap NextButton", "tap nextArrowImage", "OK",
            "type EmailOrPhoneEntry bo@example.com", "tap nextArrowImage",
            "type PasswordEntry abc", "tap RegisterOrLoginButton", "OK",
            "type PasswordEntry secret123", "type ConfirmPasswordEntry secret123", "tap RegisterOrLoginButton", "wait 3000", "Skip For Now", "wait 1500");
        Assert.Contains("[alert] Error: Please enter your phone number or email.", first);
        Assert.Contains("at least 6 characters", first);
        Assert.Contains("== GeneralUserHomePage", first);

        var secondDevice = HostSession.NewDevice();
        var refused = await session.Run(secondDevice,
            "tap NextButton", "type EmailOrPhoneEntry bo@example.com", "tap nextArrowImage",
            "type PasswordEntry wrongpass1", "tap RegisterOrLoginButton", "wait 3000", "OK");
        Assert.Contains("[alert] Login Failure", refused);
        // A refused login must not reach the home page.
        Assert.DoesNotContain("== GeneralUserHomePage", refused);

        var accepted = await session.Run(secondDevice,
            "tap NextButton", "type EmailOrPhoneEntry bo@example.com", "tap nextArrowImage",
            "type PasswordEntry secret123", "tap RegisterOrLoginButton", "wait 3000", "Skip For Now", "wait 1500");
        Assert.Contains("== GeneralUserHomePage", accepted);
    }
}
