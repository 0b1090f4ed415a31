/*
 * Runs a MAUI application with no platform UI, driven by text commands read from one stream and
 * answered on another. Start connects the application, the window and each page to handlers that
 * create bare objects. It also routes the framework's alert, action sheet and prompt requests into
 * a queue of pending dialogs. Run then reads one line at a time: a pending dialog takes the line
 * as its answer, and otherwise the line is a host command or is passed to TextScreen. After each
 * line, Settle drains the dispatcher's queued work and prints the screen, or a note that it is
 * unchanged, followed by the oldest waiting dialog.
 */
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace TalvoTecHost;

/// <summary>
/// Builds the app's window, gives it and each page shown a plain handler, starts it, and runs the
/// input loop: a command a line, then the queued work until idle, then the screen again.
/// </summary>
public sealed class HeadlessHost
{
    /// <summary>
    /// Environment variables can override both limits; a missing or non-numeric value falls back to
    /// 300 ms idle and a 10000 ms maximum.
    /// </summary>
    static readonly int IdleMs = EnvInt("HOST_IDLE_MS", 300), MaxWaitMs = EnvInt("HOST_MAX_WAIT_MS", 10000);

    readonly MauiApp _mauiApp;
    readonly HostDispatcher _dispatcher;
    readonly TextReader _in;
    readonly TextWriter _out;
    /// <summary>
    /// Pending dialogs are kept in arrival order. Each input line answers only the oldest, so two
    /// alerts raised by one command need two lines.
    /// </summary>
    readonly Queue<(string Text, Action<string> Answer)> _dialogs = new();
    readonly TextScreen _screen;
    IMauiContext _context;
    /// <summary>
    /// Settle compares the new screen against this text and prints "(screen unchanged)" instead of
    /// repeating it.
    /// </summary>
    string _lastScreen;

    public HeadlessHost(MauiApp mauiApp, HostDispatcher dispatcher, TextReader input, TextWriter output)
    {
        (_mauiApp, _dispatcher, _in, _out) = (mauiApp, dispatcher, input, output);
        // Errors from dispatched work go to the same output and format as errors from commands.
        _dispatcher.OnError = Report;
        _screen = new TextScreen(this);
    }

    public Application App { get; private set; }
    public Window Window { get; private set; }

    public int Run()
    {
        Start();
        // The first screen is always printed in full, after the startup work has run.
        Settle(force: true, IdleMs);
        for (string line; (line = _in.ReadLine()) != null;)
        {
            line = line.Trim();
            _out.WriteLine("> " + line);
            // The wait command only lengthens the settle time. "wait 500" idles 500 ms, while
            // "wait" alone or with a non-number waits 2000 ms.
            int waitMs = IdleMs;
            // A waiting dialog takes the line whatever it says, even "quit" or an empty line.
            if (_dialogs.Count > 0) _dialogs.Dequeue().Answer(line);
            else if (line == "quit") return 0;
            else if (line.Length == 0 || line.StartsWith('#')) continue;
            else if (line.StartsWith("wait")) waitMs = int.TryParse(line[4..], out var ms) ? ms : 2000;
            else
            {
                // A failing command is reported and the loop goes on; the screen is still settled
                // and printed afterwards.
                try { _screen.Execute(line); }
                catch (Exception e) { Report(e); }
            }
            // Only "show" forces a reprint of an unchanged screen. Comments and empty lines skip
            // settling entirely.
            Settle(force: line == "show", waitMs);
        }
        return 0;
    }

    void Start()
    {
        // The app's services, answering also the keyed dialog delegates MAUI 10 looks for
        // (AlertManager.TryCreateDelegateSubscription).
        var dialogs = new Dictionary<string, object>
        {
            ["Microsoft.Maui.Controls.DisplayAlert"] = new Func<Page, AlertArguments, Task<bool>>(Alert),
            ["Microsoft.Maui.Controls.DisplayActionSheet"] = new Func<Page, ActionSheetArguments, Task<string>>(ActionSheet),
            ["Microsoft.Maui.Controls.DisplayPrompt"] = new Func<Page, PromptArguments, Task<string>>(Prompt),
        };
        new DeviceStandIns(this, _out).Install();
        // The application context wraps the root provider. The window's context below uses a new
        // scope, so the window's scoped services are separate from the application's.
        var appContext = new MauiContext(new HostServices(_mauiApp.Services, dialogs));
        App = (Application)_mauiApp.Services.GetRequiredService<IApplication>();
        SetHandler(App, new HostAppHandler(), appContext);

        // CreateWindow receives the application's context. The window then gets its own scoped
        // context before its handler is set.
        Window = (Window)((IApplication)App).CreateWindow(new ActivationState(appContext));
        _context = new MauiContext(new HostServices(_mauiApp.Services.CreateScope().ServiceProvider, dialogs));
        var ticker = _context.Services.GetRequiredService<IAnimationManager>().Ticker;
        // The dispatcher is given a way to ask whether the animation ticker is still running.
        _dispatcher.Animating = () => ticker.IsRunning;
        SetHandler(Window, new HostWindowHandler(), _context);
        // The window subscribes its alerts when its page gets a handler; a new page must get one at once.
        Window.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(Window.Page)) EnsureHandler(Window.Page); };
        // The first page is given a handler here, because the PropertyChanged subscription above
        // only sees later page changes.
        EnsureHandler(Window.Page);
        // Reaches the window's non-public alert manager by reflection and subscribes it only when
        // it has no subscription yet. This hooks up the dialog delegates even when giving the page
        // a handler did not subscribe it. If any of these members is absent, the null checks make
        // this step do nothing.
        var alertManager = typeof(Window).GetProperty("AlertManager", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(Window);
        if (alertManager?.GetType().GetProperty("Subscription")?.GetValue(alertManager) == null)
            alertManager?.GetType().GetMethod("Subscribe", Type.EmptyTypes)?.Invoke(alertManager, null);

        ((IWindow)Window).Created();   // Application.OnStart
        ((IWindow)Window).Activated();
    }

    /// <summary>Gives a page (or the window's other pages) a plain handler, as the platform would on showing it.</summary>
    internal void EnsureHandler(Element element)
    {
        // Elements that already have a handler are left alone, as is everything before Start has
        // built the window context, so repeated calls are harmless.
        if (element is VisualElement { Handler: null } && _context != null)
            SetHandler(element, new HostViewHandler(), _context);
    }

    static void SetHandler(Element element, IElementHandler handler, IMauiContext context)
    {
        // The context is set first so it is in place when assigning Handler connects the handler
        // to the element.
        handler.SetMauiContext(context);
        element.Handler = handler;
    }

    /// <summary>Runs a task's work on the loop; a failure is reported like any other.</summary>
    internal static async void Fire(Task task) => await task;

    void Settle(bool force, int waitMs)
    {
        // The second limit is never below waitMs. "wait 20000" passes 20000 for both limits, while
        // the default passes 300 and 10000.
        _dispatcher.RunUntilIdle(waitMs, Math.Max(MaxWaitMs, waitMs));
        string screen;
        try { screen = _screen.Render(); }
        catch (Exception e) { Report(e); screen = "(the screen could not be drawn)"; }
        if (force || screen != _lastScreen) _out.Write(screen);
        else _out.WriteLine("(screen unchanged)");
        _lastScreen = screen;
        // The oldest dialog is printed after the screen on every settle until a line answers it.
        if (_dialogs.Count > 0) _out.WriteLine(_dialogs.Peek().Text);
        _out.Flush();
    }

    /// <summary>
    /// Unwraps reflection and task wrappers down to the innermost exception, so a failure inside a
    /// reflected call or an awaited task prints its own type and message.
    /// </summary>
    void Report(Exception e)
    {
        while (e is TargetInvocationException or AggregateException && e.InnerException != null) e = e.InnerException;
        _out.WriteLine($"error: {e.GetType().Name}: {e.Message}");
        // HOST_TRACE=1 adds the full exception text, including the stack trace.
        if (Environment.GetEnvironmentVariable("HOST_TRACE") == "1") _out.WriteLine(e);
    }

    // Dialogs: printed after the screen; the next input line answers them.
    Task<bool> Alert(Page page, AlertArguments a) =>
        Ask($"[alert] {a.Title}: {a.Message}", [a.Accept, a.Cancel], line => a.Accept != null && Same(line, a.Accept));

    /// <summary>
    /// Destruction and cancel are offered last, with null buttons dropped. A line matching no
    /// button, ignoring case and surrounding spaces, returns the cancel text, or null when there is
    /// none.
    /// </summary>
    Task<string> ActionSheet(Page page, ActionSheetArguments a)
    {
        var buttons = (a.Buttons ?? []).Append(a.Destruction).Append(a.Cancel).Where(b => b != null).ToList();
        return Ask($"[action sheet] {a.Title}", buttons, line => buttons.FirstOrDefault(b => Same(b, line)) ?? a.Cancel);
    }

    /// <summary>
    /// A prompt answers with the line as typed; only a line equal to the cancel text returns null.
    /// An alert answers true only for its accept text, ignoring case.
    /// </summary>
    Task<string> Prompt(Page page, PromptArguments a) =>
        Ask($"[prompt] {a.Title}: {a.Message}" + (a.Placeholder is { } p ? $" (placeholder: {p})" : ""),
            ["the text", a.Cancel], line => a.Cancel != null && line == a.Cancel ? null : line);

    /// <summary>
    /// Queues the dialog and returns a task that completes only when a later input line reaches the
    /// stored callback. An exception from answer faults the task instead of reaching the input
    /// loop.
    /// </summary>
    internal Task<T> Ask<T>(string text, IEnumerable<string> choices, Func<string, T> answer)
    {
        var result = new TaskCompletionSource<T>();
        // The prompt text and its choices are fixed at this point; null choices, such as a missing
        // cancel button, are not listed.
        _dialogs.Enqueue((text + "\n  answer with: " + string.Join(" | ", choices.Where(c => c != null)), line =>
        {
            try { result.TrySetResult(answer(line)); }
            catch (Exception e) { result.TrySetException(e); }
        }));
        return result.Task;
    }

    /// <summary>
    /// Null and empty differ: Same(null, "") is false, while Same(" OK ", "ok") is true.
    /// </summary>
    static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    static int EnvInt(string name, int fallback) =>
        int.TryParse(Environment.GetEnvironmentVariable(name), out var value) ? value : fallback;
}

/// <summary>The app's services, plus the keyed dialog delegates the host answers.</summary>
sealed class HostServices(IServiceProvider inner, IReadOnlyDictionary<string, object> keyed) : IServiceProvider, IKeyedServiceProvider
{
    /// <summary>
    /// Plain lookups go straight to the app's provider; only keyed lookups are intercepted.
    /// </summary>
    public object GetService(Type serviceType) => inner.GetService(serviceType);

    /// <summary>
    /// A string key found in the table wins when its delegate fits the requested type. Otherwise
    /// the request goes to the inner provider if it supports keys, and yields null if it does not.
    /// </summary>
    public object GetKeyedService(Type serviceType, object serviceKey) =>
        serviceKey is string key && keyed.TryGetValue(key, out var value) && serviceType.IsInstanceOfType(value)
            ? value
            : (inner as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

    /// <summary>
    /// Throws only when neither the table nor the inner provider yields a value.
    /// </summary>
    public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} keyed {serviceKey}.");
}

// Plain handlers: no mapped properties, a bare object as the platform element.
sealed class HostAppHandler() : ElementHandler<IApplication, object>(new PropertyMapper<IApplication, HostAppHandler>())
{
    /// <summary>
    /// Each handler returns a new empty object as its platform element, so nothing is drawn and no
    /// property is mapped.
    /// </summary>
    protected override object CreatePlatformElement() => new();
}

sealed class HostWindowHandler() : ElementHandler<IWindow, object>(new PropertyMapper<IWindow, HostWindowHandler>())
{
    protected override object CreatePlatformElement() => new();
}

/// <summary>
/// Every page and view given a handler here gets this one. It keeps the standard view commands and
/// adds only stack navigation.
/// </summary>
sealed class HostViewHandler() : ViewHandler<IView, object>(new PropertyMapper<IView, HostViewHandler>(), Commands)
{
    // A NavigationPage (or other stack) with a handler waits for the platform to finish each push or pop.
    static readonly CommandMapper<IView, HostViewHandler> Commands = new(ViewCommandMapper)
    {
        [nameof(IStackNavigation.RequestNavigation)] = (handler, view, request) =>
            ((IDispatcher)DispatcherProvider.Current).Dispatch(() =>
                ((IStackNavigation)view).NavigationFinished(((NavigationRequest)request).NavigationStack)),
    };

    protected override object CreatePlatformView() => new();
}
