// Stand-in for the platform UI thread of MAUI (headless): one thread, a queue, timers, a SynchronizationContext.
namespace Microsoft.Maui.Controls.Headless;

internal sealed class MainLoop : SynchronizationContext
{
    public static MainLoop Instance { get; private set; }
    readonly object gate = new();
    readonly Queue<(SendOrPostCallback cb, object state)> queue = new();
    readonly List<(DateTime due, long seq, Action action)> timers = new();
    long seq;
    public Thread Thread { get; private set; }
    public Action<Exception> OnError = e => Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);

    static readonly object startGate = new();
    /// <summary>The running loop, started on first use.</summary>
    public static MainLoop Get() { lock (startGate) return Instance ?? StartNew(); }

    static MainLoop StartNew()
    {
        var loop = new MainLoop();
        var ready = new ManualResetEventSlim();
        var t = new Thread(() => { SetSynchronizationContext(loop); ready.Set(); loop.Run(); }) { IsBackground = true, Name = "MainThread" };
        loop.Thread = t;
        Instance = loop;
        t.Start();
        ready.Wait();
        return loop;
    }

    public bool IsLoopThread => Thread.CurrentThread == Thread;

    public override void Post(SendOrPostCallback d, object state)
    {
        lock (gate) { queue.Enqueue((d, state)); Monitor.PulseAll(gate); }
    }

    /// <summary>
    /// Unlike the base SynchronizationContext, whose Send runs the callback on the calling thread,
    /// this one runs it on the loop thread and blocks until it ends, rethrowing its exception. On
    /// the loop thread itself it runs the callback inline, because posting and then waiting there
    /// would never return.
    /// </summary>
    public override void Send(SendOrPostCallback d, object state)
    {
        if (IsLoopThread) { d(state); return; }
        Invoke(() => d(state)).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Hands back this same loop, where the base class returns a new default context, so copies
    /// keep posting to the loop thread.
    /// </summary>
    public override SynchronizationContext CreateCopy() => this;

    /// <summary>Runs <paramref name="action"/> after <paramref name="delay"/> on the loop.</summary>
    public void Schedule(TimeSpan delay, Action action)
    {
        lock (gate) { timers.Add((DateTime.UtcNow + delay, seq++, action)); Monitor.PulseAll(gate); }
    }

    /// <summary>Runs a function on the loop and hands back its result (exceptions go to the task).</summary>
    public Task<T> Invoke<T>(Func<T> f)
    {
        var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(_ => { try { tcs.SetResult(f()); } catch (Exception e) { tcs.SetException(e); } }, null);
        return tcs.Task;
    }
    public Task Invoke(Action a) => Invoke(() => { a(); return true; });

    int busy; // work items being executed right now
    DateTime lastActivity = DateTime.UtcNow;

    void Run()
    {
        while (true)
        {
            Action work = null;
            lock (gate)
            {
                while (work == null)
                {
                    if (queue.Count > 0) { var (cb, st) = queue.Dequeue(); work = () => cb(st); break; }
                    var now = DateTime.UtcNow;
                    int next = -1;
                    for (int i = 0; i < timers.Count; i++)
                        if (next < 0 || timers[i].due < timers[next].due || (timers[i].due == timers[next].due && timers[i].seq < timers[next].seq)) next = i;
                    if (next >= 0 && timers[next].due <= now) { work = timers[next].action; timers.RemoveAt(next); break; }
                    var wait = next >= 0 ? timers[next].due - now : TimeSpan.FromMilliseconds(-1);
                    Monitor.Wait(gate, wait < TimeSpan.Zero ? Timeout.InfiniteTimeSpan : wait + TimeSpan.FromMilliseconds(1));
                }
                busy++;
            }
            try { work(); }
            catch (Exception e) { OnError(e is System.Reflection.TargetInvocationException { InnerException: not null } t ? t.InnerException : e); }
            finally { lock (gate) { busy--; lastActivity = DateTime.UtcNow; Monitor.PulseAll(gate); } }
        }
    }

    bool IdleNoLock(DateTime now) => queue.Count == 0 && busy == 0 && !timers.Exists(t => t.due <= now);

    /// <summary>From another thread: waits until the loop has been idle for <paramref name="quiet"/>, at most <paramref name="max"/>.</summary>
    public void Settle(TimeSpan quiet, TimeSpan max)
    {
        var end = DateTime.UtcNow + max;
        lock (gate)
        {
            while (true)
            {
                var now = DateTime.UtcNow;
                if (now >= end) return;
                if (IdleNoLock(now) && now - lastActivity >= quiet) return;
                var w = IdleNoLock(now) ? quiet - (now - lastActivity) : TimeSpan.FromMilliseconds(5);
                if (w > end - now) w = end - now;
                Monitor.Wait(gate, w < TimeSpan.FromMilliseconds(1) ? TimeSpan.FromMilliseconds(1) : w);
            }
        }
    }
}
