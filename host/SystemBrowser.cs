// Stand-in of the system's browser, which .NET's Process.Start opens an address with (the app's sign-in
// with Google, Microsoft, ...): host/browser/xdg-open runs the host with --browse and the address. It
// prints "[browser] " and the address and, when the setting TALVOTEC_SIGNIN names an account (an
// e-mail), visits the address as a browser signed in with the provider as that account would, adding
// ?email= and the account. Without the setting nobody signs in.
namespace TalvoTecHost;

static class SystemBrowser
{
    /// <summary>Puts host/browser (the xdg-open stand-in) first on PATH, for the app's Process.Start.</summary>
    public static void PutFirstOnPath() =>
        Environment.SetEnvironmentVariable("PATH", Path.Combine(AppContext.BaseDirectory, "browser") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

    public static async Task<int> Visit(string address)
    {
        Console.WriteLine("[browser] " + address);
        string account = Environment.GetEnvironmentVariable("TALVOTEC_SIGNIN");
        if (string.IsNullOrEmpty(account)) return 0;
        using var client = new HttpClient();
        var page = await client.GetAsync(address + "?email=" + Uri.EscapeDataString(account));
        return page.IsSuccessStatusCode ? 0 : 1;
    }
}
