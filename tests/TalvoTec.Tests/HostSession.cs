using System.Diagnostics;

namespace TalvoTec.Tests;

/// <summary>
/// Starts the school portal stand-in in-process, and runs the program as a person would: the
/// headless host (dotnet run --project host) with its commands on standard input, one device (a
/// HOME folder holding the app's local database) per call site.
/// </summary>
public sealed class HostSession : IAsyncLifetime
{
    private Microsoft.AspNetCore.Builder.WebApplication server;
    public string Address { get; private set; }

    public async Task InitializeAsync() => (server, Address) = await SchoolPortalServer.Program.StartAsync("http://127.0.0.1:0");
    public async Task DisposeAsync() => await server.StopAsync();

    /// <summary>The stand-in's memory (use it under its Gate).</summary>
    public SchoolPortalServer.PortalState State => (SchoolPortalServer.PortalState)server.Services.GetService(typeof(SchoolPortalServer.PortalState));

    /// <summary>First use of a new device: registering an account with the password secret123, skipping the professional profile.</summary>
    public static string[] FirstUse(string email) =>
        ["tap NextButton", $"type EmailOrPhoneEntry {email}", "tap nextArrowImage", "type PasswordEntry secret123",
         "type ConfirmPasswordEntry secret123", "tap RegisterOrLoginButton", "wait 3000", "Skip For Now"];

    /// <summary>Accounts, Add Roles, the + image, the code the school gave, then Next closes the wizard.</summary>
    public static string[] ClaimCodes(params string[] codes) =>
        ["tap Accounts", "tap Roles", "wait 500", .. codes.SelectMany(c => new[] { "tap add_icon.png", c, "Ok", "wait 300" }), "tap NextButton", "wait 1500"];

    /// <summary>A file of the tests' data (Data/), as the camera or the file picker is answered with.</summary>
    public static string TestFile(string name) => Path.Combine(AppContext.BaseDirectory, "Data", name);

    /// <summary>A new device: an empty HOME folder.</summary>
    public static string NewDevice() => Directory.CreateTempSubdirectory("talvotec-device-").FullName;

    /// <summary>Runs the program on the device with these command lines (taken one by one as they are written, so a
    /// lazy sequence may wait for what the app sent, e.g. a PIN in the outbox); returns all it printed.</summary>
    public Task<string> Run(string device, params IEnumerable<string> commands) => RunAt(null, device, commands);

    /// <summary>Runs the program as Run does, on a device whose GPS reports this "latitude,longitude", and whose
    /// browser, when signIn names an account, is signed in with the providers as that account.</summary>
    public async Task<string> RunAt(string location, string device, IEnumerable<string> commands, string signIn = null)
    {
        var start = new ProcessStartInfo("dotnet", HostAssembly())
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.Environment["HOME"] = device;
        start.Environment["XDG_DATA_HOME"] = Path.Combine(device, ".local", "share");
        start.Environment["TALVOTEC_SERVER"] = Address.TrimEnd('/') + "/";
        start.Environment["TALVOTEC_LOCATION"] = location;
        start.Environment["TALVOTEC_SIGNIN"] = signIn;
        using var process = Process.Start(start)!;
        var output = process.StandardOutput.ReadToEndAsync();
        var errors = process.StandardError.ReadToEndAsync();
        foreach (var command in commands.Append("quit"))
            await process.StandardInput.WriteLineAsync(command);
        process.StandardInput.Close();
        await process.WaitForExitAsync().WaitAsync(TimeSpan.FromMinutes(3));
        return await output + await errors;
    }

    private static string HostAssembly()
    {
        var testOutput = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        var root = new DirectoryInfo(testOutput);
        while (!File.Exists(Path.Combine(root.FullName, "TalvoTec.sln"))) root = root.Parent!;
        var configuration = new DirectoryInfo(testOutput).Parent!.Name;
        return Path.Combine(root.FullName, "host", "bin", configuration, "net10.0", "TalvoTec.Host.dll");
    }
}
