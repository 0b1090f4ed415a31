/*
 * Drives the client libraries against a RecordingServer, which keeps the last request's URL,
 * headers and body, counts requests, and answers with a status and body that the test can set. The
 * RestService tests check which credentials each AuthenticationTypes value puts on a request, and
 * that a token mode given no token never reaches the network. The HttpComms tests check how each
 * method folds a failure status, and how successful JSON is read into DTOs.
 */
using System.Net;
using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs;
using UtilitiesNET;

namespace TalvoTec.Tests;

public class RestServiceTests
{
    [Fact]
    public async Task EachAuthenticationTypeSendsItsOwnCredentials()
    {
        using var server = new RecordingServer();
        var rest = new RestService(server.BaseUrl, "key1", "secret1");

        // Each call replaces the recorded headers, so the Null asserts show that a mode sends only
        // its own credentials and that nothing carries over from the previous call.
        await rest.GETItem("Students", AuthenticationTypes.AppIDAndSecret);
        Assert.Equal(AppConfig.AppSecret, server.LastHeaders[AppConfig.AppKey]);
        Assert.Null(server.LastHeaders["Authorization"]);

        await rest.GETItem("Students", AuthenticationTypes.JWT, "token1");
        Assert.Equal("Bearer token1", server.LastHeaders["Authorization"]);
        Assert.Null(server.LastHeaders[AppConfig.AppKey]);

        // VirtualUserRegistrationCode is the mode that sends both the bearer token and the app key
        // header.
        await rest.GETItem("Students", AuthenticationTypes.VirtualUserRegistrationCode, "token2");
        Assert.Equal("Bearer token2", server.LastHeaders["Authorization"]);
        Assert.Equal(AppConfig.AppSecret, server.LastHeaders[AppConfig.AppKey]);

        // Basic carries the key and secret given to the constructor as the query string, key
        // first.
        await rest.GETItem("Students", AuthenticationTypes.Basic);
        Assert.Equal("?consumer_key=key1&consumer_secret=secret1", server.LastUrl.Query);
    }

    [Fact]
    public async Task AModeThatNeedsATokenSendsNothingWithoutOne()
    {
        using var server = new RecordingServer();
        var rest = new RestService(server.BaseUrl);
        var get = await rest.GETItem("Students", AuthenticationTypes.AppSecretAndJWT, null);
        var post = await rest.POSTObject(new { A = 1 }, "Students", AuthenticationTypes.JWT, null);
        // HttpStatusCode.Unused (306) marks a response made without sending, when a required token
        // is null. The zero request count proves that neither the GET nor the POST went out.
        Assert.Equal(HttpStatusCode.Unused, get.StatusCode);
        Assert.Equal(HttpStatusCode.Unused, post.StatusCode);
        Assert.Equal(0, server.Requests);
    }
}

public class HttpCommsTests
{
    [Fact]
    public async Task FailuresAreFoldedAsEachMethodSays()
    {
        using var server = new RecordingServer();
        var comms = new HttpComms(server.BaseUrl, AuthenticationTypes.VirtualUserRegistrationCode);

        // One Unauthorized reply is folded three ways: ValidateUser maps it to a validation code,
        // while GetNewToken and GetEntity pass the status through with an empty payload.
        server.ReplyStatus = HttpStatusCode.Unauthorized;
        var validation = await comms.ValidateUser(new AuthorizeRequestDto { AppToken = "a", AppSecret = "b" });
        Assert.Equal(AccountValidationCodes.AuthorizationFailure, validation.AccountValidationCode);
        var token = await comms.GetNewToken("a", "b");
        Assert.Equal(HttpStatusCode.Unauthorized, token.StatusCode);
        Assert.Null(token.Token);
        var entity = await comms.GetEntity<TokenDto>("Tokens/1", "t");
        Assert.Equal(HttpStatusCode.Unauthorized, entity.StatusCode);
        Assert.Null(entity.Object);

        // CheckForUsername turns NoContent into false and OK into true.
        server.ReplyStatus = HttpStatusCode.NoContent;
        Assert.False(await comms.CheckForUsername("CheckUser/ann"));
        server.ReplyStatus = HttpStatusCode.OK;
        Assert.True(await comms.CheckForUsername("CheckUser/ann"));
    }

    [Fact]
    public async Task SuccessfulAnswersAreReadIntoTheirDtos()
    {
        using var server = new RecordingServer { ReplyBody = "{\"Token\":\"abc\"}" };
        var comms = new HttpComms(server.BaseUrl, AuthenticationTypes.VirtualUserRegistrationCode);
        var token = await comms.GetNewToken("user", "pass");
        Assert.Equal("abc", token.Token);
        Assert.Equal(HttpStatusCode.OK, token.StatusCode);
        // GetNewToken posts the credentials as a JSON body, with AppToken set to its first
        // argument, to the api/Authorize/RequestJWT route.
        Assert.Contains("\"AppToken\":\"user\"", server.LastBody);
        Assert.EndsWith("/api/Authorize/RequestJWT", server.LastUrl.AbsolutePath);

        server.ReplyBody = "[{\"Token\":\"x\"},{\"Token\":\"y\"}]";
        var list = await comms.GetEntities<TokenDto>("Tokens", "t");
        // A JSON array is read into Objects in the order the server sent it.
        Assert.Equal(new[] { "x", "y" }, list.Objects.Select(t => t.Token));
    }
}
