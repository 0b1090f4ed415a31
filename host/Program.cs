// The headless host: the stand-in for MAUI's platform (Windows, Android), which cannot run on this
// machine. It does the platform's part and no more:
//   HostDispatcher.cs - the UI thread: a dispatcher, a SynchronizationContext and timers over one queue;
//   HeadlessHost.cs   - builds the app, creates its Window with plain handlers, starts it, answers
//                       alerts, action sheets and prompts, and runs the input loop;
//   TextScreen.cs     - the screen: prints the page shown and carries out the commands;
//   DeviceStandIns.cs - the camera, file picker, GPS, speaker, clipboard, browser and launcher;
//   SystemBrowser.cs  - the system's browser that Process.Start opens an address with (--browse).
// Commands, one a line on standard input:
//   tap NAME-or-TEXT | type NAME TEXT | pick NAME ITEM | back | show | wait [MS] | quit
// An alert, action sheet or prompt is answered by the next line. End of input quits.
// Start: dotnet run --project host
using TalvoTecHost;

if (args is ["--browse", var address]) Environment.Exit(await SystemBrowser.Visit(address));
SystemBrowser.PutFirstOnPath();
var dispatcher = HostDispatcher.Install();
DependencyService.Register<Microsoft.Maui.Controls.Internals.IFontNamedSizeService, HostFontNamedSizes>();
try
{
    var mauiApp = TalvoTec.MauiProgram.CreateMauiApp(); // the one line that names the app
    Environment.Exit(new HeadlessHost(mauiApp, dispatcher, Console.In, Console.Out).Run());
}
catch (Exception e)
{
    Console.Out.Flush();
    Console.Error.WriteLine("error: the app did not start: " + e);
    Environment.Exit(1);
}
