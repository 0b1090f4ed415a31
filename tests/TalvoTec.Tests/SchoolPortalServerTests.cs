/*
 * Checks the app's HttpComms and HubComms against a real in-process portal server. Through
 * IAsyncLifetime, each test instance starts its own server before the test and stops it
 * afterwards. Stored data therefore never carries over between tests. Each test registers an
 * account, gets a token and uses it for the calls it checks.
 */
using System.Net;
using ClientLibrariesNET;
using Microsoft.AspNetCore.SignalR.Client;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Tests;

/// <summary>
/// The app's own requests, made through HttpComms and HubComms as the app makes them, against the
/// school portal stand-in started in-process on a free loopback port.
/// </summary>
public class SchoolPortalServerTests : IAsyncLifetime
{
    private Microsoft.AspNetCore.Builder.WebApplication server;
    private string address;

    /// <summary>
    /// Port 0 lets the OS choose a port, and StartAsync returns the address with the port actually
    /// bound.
    /// </summary>
    public async Task InitializeAsync() => (server, address) = await SchoolPortalServer.Program.StartAsync("http://127.0.0.1:0");
    public async Task DisposeAsync() => await server.StopAsync();

    /// <summary>
    /// Every client is built the way the app builds one, with "/api/" appended to the server
    /// address.
    /// </summary>
    private HttpComms NewComms() => new HttpComms(address.TrimEnd('/') + "/api/", AuthenticationTypes.VirtualUserRegistrationCode);

    [Fact]
    public async Task AnAccountIsRegisteredAndOnlyItsOwnPasswordGetsAToken()
    {
        var comms = NewComms();
        var registration = await comms.RegisterUser(new RegisterBindingModel { Username = "device1@talvotecdevice.com", Email = "device1@talvotecdevice.com", Password = "Secret#1", ConfirmPassword = "Secret#1" });
        Assert.Equal(HttpStatusCode.OK, registration.StatusCode);
        Assert.False(string.IsNullOrEmpty(registration.ApplicationUserId));

        var refused = await comms.GetNewToken("device1@talvotecdevice.com", "wrong");
        Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);

        var token = await comms.GetNewToken("device1@talvotecdevice.com", "Secret#1");
        Assert.Equal(HttpStatusCode.OK, token.StatusCode);
        // A real token validates and an arbitrary string does not.
        Assert.True(await comms.ValidateToken("ValidateToken", token.Token));
        Assert.False(await comms.ValidateToken("ValidateToken", "not-a-token"));

        // ValidateUser takes the username as AppToken and the password as AppSecret. A wrong
        // password is reported through AccountValidationCode as PasswordFailure.
        var validation = await comms.ValidateUser(new AuthorizeRequestDto { AppToken = "device1@talvotecdevice.com", AppSecret = "wrong" });
        Assert.Equal(AccountValidationCodes.PasswordFailure, validation.AccountValidationCode);
    }

    [Fact]
    public async Task ARecordIsPostedListedAndDeleted()
    {
        var comms = NewComms();
        await comms.RegisterUser(new RegisterBindingModel { Username = "t@x.com", Email = "t@x.com", Password = "Secret#1", ConfirmPassword = "Secret#1" });
        var jwt = (await comms.GetNewToken("t@x.com", "Secret#1")).Token;

        var posted = await comms.PostEntity(new TokenDto { Token = "first" }, "Notes", jwt);
        Assert.Equal(HttpStatusCode.OK, posted.StatusCode);
        // A successful POST returns the new record's id as plain integer text, which is later used
        // in the "Notes/{id}" delete route.
        var id = int.Parse(await posted.Content.ReadAsStringAsync());
        await comms.PostEntity(new TokenDto { Token = "second" }, "Notes", jwt);

        var listed = await comms.GetEntities<TokenDto>("Notes", jwt);
        // The list comes back in posting order, and a forged token is refused with 401.
        Assert.Equal(new[] { "first", "second" }, listed.Objects.Select(n => n.Token));
        Assert.Equal(HttpStatusCode.Unauthorized, (await comms.GetEntities<TokenDto>("Notes", "forged")).StatusCode);

        Assert.Equal(HttpStatusCode.OK, (await comms.DeleteEntity("Notes/" + id, jwt)).StatusCode);
        Assert.Equal(new[] { "second" }, (await comms.GetEntities<TokenDto>("Notes", jwt)).Objects.Select(n => n.Token));
    }

    [Fact]
    public async Task AHubMessageReachesTheOtherMemberOfTheGroup()
    {
        var comms = NewComms();
        await comms.RegisterUser(new RegisterBindingModel { Username = "h@x.com", Email = "h@x.com", Password = "Secret#1", ConfirmPassword = "Secret#1" });
        var jwt = (await comms.GetNewToken("h@x.com", "Secret#1")).Token;
        var hub = address.TrimEnd('/') + "/GeneralHub";

        // TrySetResult completes the task only on the first message; any later calls do nothing.
        var received = new TaskCompletionSource<string>();
        var listener = new HubComms(hub, jwt);
        // The handler is registered before Connect so that no message arriving after the
        // connection is missed.
        listener.RegisterGenericListener("ParentListener", data => received.TrySetResult(data));
        var sender = new HubComms(hub, jwt);
        await listener.Connect();
        await sender.Connect();
        Assert.Equal(HubConnectionState.Connected, listener.ConnectionState);
        // The listener joins Grade1 before the sender sends. Messages go to group members only.
        await listener.AddUserToGroup("Grade1");

        await sender.SendMessageToGenericListener("Grade1", "ParentListener", AppConfig.TeacherConfirmationForStudentPickup, "Teacher", "SendSecureMessageToAllClientsInTargetGroupForGenericListener");
        // WaitAsync throws a TimeoutException if nothing arrives within 10 seconds, so a lost
        // message fails the test instead of hanging it.
        Assert.Equal(AppConfig.TeacherConfirmationForStudentPickup, await received.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        await sender.Disconnect();
        await listener.Disconnect();
    }
}
