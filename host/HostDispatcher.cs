using System.Diagnostics;
using System.Diagnostics.Metrics;
using Microsoft.Maui.Dispatching;

namespace TalvoTecHost;

/// <summary>
/// The host's UI thread: one queue of actions, run by the thread that installed it (the input
/// loop). It is MAUI's dispatcher (<see cref="DispatcherProvider.SetCurrent"/>) and, through
/// <see cref="HostSynchronizationContext"/>, where <c>await</c>s come back to.
/// </summary>
public sealed class HostDispatcher : IDispatcher, IDispatcherProvider
{
    readonly Thread _thread = Thread.CurrentThread;
    readonly Queue<(Action Work, bool Counts)> _queue = new();
    readonly Stopwatch _animationRun = Stopwatch.StartNew();   // since the animation ticker was last seen stopped
    long _httpActive, _httpChanged;

    /// <summary>Where exceptions thrown by queued work go (the loop keeps going).</summary>
    public Action<Exception> OnError { get; set; } = e => Console.WriteLine("error: " + e.Message);

    /// <summary>Whether an animation runs: its ticks come from a timer off the queue, yet the loop waits for its end.</summary>
    public Func<bool> Animating { get; set; } = () => false;

    public static HostDispatcher Install()
    {
        var dispatcher = new HostDispatcher();
        DispatcherProvider.SetCurrent(dispatcher);
        SynchronizationContext.SetSynchronizationContext(new HostSynchronizationContext(dispatcher));
        dispatcher.WatchHttp();
        return dispatcher;
    }

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;
    public bool Dispatch(Action action) => Post(action, true);
    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Post(action, true));
        return true;
    }
    public IDispatcherTimer CreateTimer() => new HostTimer(this);
    public IDispatcher GetForCurrentThread() => IsDispatchRequired ? null : this;

    /// <summary>Queues work; work that does not <paramref name="counts"/> (timer ticks) does not keep the loop busy.</summary>
    internal bool Post(Action action, bool counts)
    {
        lock (_queue)
        {
            _queue.Enqueue((action, counts));
            Monitor.PulseAll(_queue);
        }
        return true;
    }

    const int MaxAnimationMs = 1000;

    /// <summary>
    /// Runs queued work until none has come, and no HTTP request has been in flight, for
    /// <paramref name="idleMs"/> and no animation has run, or <paramref name="maxMs"/> have passed. Animations
    /// are waited for in the first <see cref="MaxAnimationMs"/> of the run, and later while they have run for
    /// under that without a stop: the app's effects end sooner, a spinner turns on while the app waits for
    /// something else.
    /// </summary>
    public void RunUntilIdle(int idleMs, int maxMs)
    {
        var total = Stopwatch.StartNew();
        var idle = Stopwatch.StartNew();
        while (total.ElapsedMilliseconds < maxMs)
        {
            (Action Work, bool Counts) item = default;
            lock (_queue)
            {
                if (_queue.Count > 0) item = _queue.Dequeue();
                else if (AnimationRuns() && Math.Min(total.ElapsedMilliseconds, _animationRun.ElapsedMilliseconds) < MaxAnimationMs)
                {
                    idle.Restart();
                    Monitor.Wait(_queue, 20);
                    continue;
                }
                else if (idle.ElapsedMilliseconds >= idleMs && Interlocked.Read(ref _httpActive) <= 0
                    && Stopwatch.GetElapsedTime(Interlocked.Read(ref _httpChanged)).TotalMilliseconds >= idleMs) return;
                else { Monitor.Wait(_queue, 20); continue; }
            }
            try { item.Work(); }
            catch (Exception e) { OnError(e); }
            if (item.Counts) idle.Restart();
        }
    }

    // Asked with nothing queued: a finished animation's continuation is queued before the ticker stops, so a
    // spinner's next turn, started from the queue, does not count as a new run.
    bool AnimationRuns()
    {
        if (Animating()) return true;
        _animationRun.Restart();
        return false;
    }

    // HttpClient reports its requests in flight ("http.client.active_requests"); the loop waits for them,
    // and for idleMs after the last one ends, as its continuation reaches the queue only after that.
    void WatchHttp()
    {
        var listener = new MeterListener
        {
            InstrumentPublished = (instrument, l) =>
            {
                if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                    l.EnableMeasurementEvents(instrument);
            }
        };
        listener.SetMeasurementEventCallback<long>((_, value, _, _) =>
        {
            Interlocked.Add(ref _httpActive, value);
            Interlocked.Exchange(ref _httpChanged, Stopwatch.GetTimestamp());
        });
        listener.Start();
    }
}

/// <summary>Posts continuations to the host's queue, so <c>await</c>s come back to the loop.</summary>
sealed class HostSynchronizationContext(HostDispatcher dispatcher) : SynchronizationContext
{
    public override void Post(SendOrPostCallback d, object state) => dispatcher.Post(() => d(state), true);

    public override void Send(SendOrPostCallback d, object state)
    {
        if (!dispatcher.IsDispatchRequired) { d(state); return; }
        using var done = new ManualResetEventSlim();
        dispatcher.Post(() => { try { d(state); } finally { done.Set(); } }, true);
        done.Wait();
    }

    public override SynchronizationContext CreateCopy() => this;
}

/// <summary>A dispatcher timer: a System.Threading.Timer whose ticks run on the host's queue.</summary>
sealed class HostTimer(HostDispatcher dispatcher) : IDispatcherTimer
{
    System.Threading.Timer _timer;

    public TimeSpan Interval { get; set; }
    public bool IsRepeating { get; set; } = true;
    public bool IsRunning => _timer != null;
    public event EventHandler Tick;

    public void Start()
    {
        Stop();
        var due = Interval > TimeSpan.Zero ? Interval : TimeSpan.FromMilliseconds(1);
        _timer = new System.Threading.Timer(_ => dispatcher.Post(OnTick, false), null, due,
            IsRepeating ? due : Timeout.InfiniteTimeSpan);
    }

    public void Stop()
    {
        _timer?.Dispose();
        _timer = null;
    }

    void OnTick()
    {
        if (!IsRunning) return;
        if (!IsRepeating) Stop();
        Tick?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>
/// Named font sizes (FontSize="Medium"), which the platform answers: plain point sizes here.
/// </summary>
public sealed class HostFontNamedSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small or NamedSize.Caption => 12,
        NamedSize.Medium or NamedSize.Subtitle => 16,
        NamedSize.Large or NamedSize.Header => 20,
        NamedSize.Title => 22,
        _ => 14,
    };
}
