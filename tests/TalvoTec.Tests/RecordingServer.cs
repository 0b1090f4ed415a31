/*
 * A minimal HTTP server that tests point a client at, to see exactly what was sent and to choose
 * what comes back. The constructor asks the OS for a free loopback port by briefly binding a
 * TcpListener to port 0. It then listens on that port with HttpListener and runs Serve in the
 * background. Serve answers each request with the current ReplyStatus and ReplyBody and records
 * that request. Dispose closes the listener, which ends the loop.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TalvoTec.Tests;

/// <summary>
/// A loopback HTTP listener that answers each request with the status and body set in Reply and
/// keeps the last request's url, headers and body.
/// </summary>
public sealed class RecordingServer : IDisposable
{
    private readonly HttpListener listener = new();
    public string BaseUrl { get; }
    public HttpStatusCode ReplyStatus { get; set; } = HttpStatusCode.OK;
    public string ReplyBody { get; set; } = "";
    public Uri LastUrl { get; private set; }
    public WebHeaderCollection LastHeaders { get; private set; }
    public string LastBody { get; private set; }
    public int Requests { get; private set; }

    public RecordingServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // BaseUrl ends in /api/, but the listener prefix is the root, so every path on that port
        // reaches Serve.
        BaseUrl = $"http://127.0.0.1:{port}/api/";
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        _ = Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            // When Dispose closes the listener, GetContextAsync throws, and the loop ends quietly
            // instead of failing the test.
            try { context = await listener.GetContextAsync(); } catch { return; }
            // Requests counts every request, while LastUrl, LastHeaders and LastBody always hold
            // only the most recent one.
            Requests++;
            LastUrl = context.Request.Url;
            LastHeaders = (WebHeaderCollection)context.Request.Headers;
            // The whole body is read before the reply is written, so LastBody is complete by the
            // time the client receives its response.
            using (var reader = new StreamReader(context.Request.InputStream)) LastBody = await reader.ReadToEndAsync();
            context.Response.StatusCode = (int)ReplyStatus;
            var bytes = Encoding.UTF8.GetBytes(ReplyBody);
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    public void Dispose() => listener.Close();
}
