// The device stand-in: a sensor of each model on a pseudo-terminal (entry point and the reusable Simulator core).
using System.Diagnostics;

namespace SensorSimulator;

/// <summary>A simulated device: gets the app's bytes, answers through its port, ticks once a second.</summary>
public abstract class SimDevice
{
    protected Pty Port = null!;
    /// <summary>
    /// With the fixed seed 7, every run yields the same sequence of simulated readings, which a
    /// sensor measuring real radiation would not.
    /// </summary>
    protected readonly Random Rng = new(7);
    public readonly object Sync = new();
    public abstract string DeviceId { get; }
    /// <summary>Self-test (FA / F8 / stick none) answers a failure with this code when set.</summary>
    public bool FailSelfTest { get; set; }
    public byte SelfTestFailCode { get; set; } = 0x10;
    /// <summary>Every write is answered NOT-OK (error type 3, internal) while set.</summary>
    public bool RefuseWrites { get; set; }
    internal void Attach(Pty port) => Port = port;
    public abstract void OnBytes(byte[] data);
    public virtual void OnQuiet() { }
    public abstract void Tick();
    public virtual void OnHostGone() { }
    protected static int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    protected double Gauss() => Math.Sqrt(-2 * Math.Log(1 - Rng.NextDouble())) * Math.Cos(2 * Math.PI * Rng.NextDouble());
    protected int Poisson(double mean) => Math.Max(0, (int)Math.Round(mean + Gauss() * Math.Sqrt(Math.Max(mean, 0))));
    protected void Later(int ms, Action a) => Task.Delay(ms).ContinueWith(_ => { lock (Sync) a(); });
}

/// <summary>Runs one simulated device on its own pseudo-terminal until Stop().</summary>
public sealed class Simulator
{
    public static readonly string[] Models = ["op", "box", "crn", "rdetect", "rlight", "rusb", "rsocket", "radnextgen", "box-old", "stick"];
    public SimDevice Device { get; }
    public string SlavePath => _pty.SlavePath;
    public string DeviceId => Device.DeviceId;
    /// <summary>The value for SOLVETIA_SERIAL_DEVICES.</summary>
    public string EnvEntry => $"{DeviceId}={SlavePath}";
    readonly Pty _pty;
    volatile bool _stop;
    readonly Thread _reader, _ticker;

    Simulator(SimDevice device)
    {
        Device = device;
        _pty = new Pty();
        if (device is Stick) _pty.MinGapMs = 100;
        device.Attach(_pty);
        _reader = new Thread(ReadLoop) { IsBackground = true, Name = "sim-read" };
        _ticker = new Thread(TickLoop) { IsBackground = true, Name = "sim-tick" };
        _reader.Start(); _ticker.Start();
    }

    public static Simulator Start(string model, bool failSelfTest = false, int? protocol = null)
    {
        SimDevice d = model.ToLowerInvariant() switch
        {
            "box-old" => new OldBox(),
            "stick" => new Stick(),
            var m when Models.Contains(m) => new NewSensor(m, protocol),
            _ => throw new ArgumentException($"unknown model '{model}' (one of {string.Join(", ", Models)})")
        };
        d.FailSelfTest = failSelfTest;
        return new Simulator(d);
    }

    void ReadLoop()
    {
        var last = Stopwatch.StartNew(); bool pending = false, wasPresent = false;
        while (!_stop)
        {
            var data = _pty.Read(40);
            if (data.Length > 0) { lock (Device.Sync) Device.OnBytes(data); last.Restart(); pending = true; }
            else if (pending && last.ElapsedMilliseconds > 80) { pending = false; lock (Device.Sync) Device.OnQuiet(); }
            if (wasPresent && !_pty.HostPresent) lock (Device.Sync) Device.OnHostGone();
            wasPresent = _pty.HostPresent;
        }
    }

    void TickLoop()
    {
        var clock = Stopwatch.StartNew(); long next = 0; // a fixed one-second schedule, whatever the frames take to write
        while (!_stop)
        {
            next += 1000;
            Thread.Sleep((int)Math.Max(0, next - clock.ElapsedMilliseconds));
            if (!_stop && _pty.HostPresent) lock (Device.Sync) Device.Tick();
        }
    }

    public void Stop()
    {
        _stop = true;
        _reader.Join(500); _ticker.Join(1500);
        _pty.Dispose();
    }
}

internal static class Program
{
    public static int Main(string[] args)
    {
        var model = args.FirstOrDefault(a => !a.StartsWith("--"));
        if (model == null || !Simulator.Models.Contains(model))
        {
            Console.Error.WriteLine($"usage: SensorSimulator <{string.Join("|", Simulator.Models)}> [--fail-selftest] [--protocol N] [--no-serial]");
            return 2;
        }
        int pi = Array.IndexOf(args, "--protocol");
        int? protocol = pi >= 0 && pi + 1 < args.Length ? int.Parse(args[pi + 1]) : null;
        var sim = Simulator.Start(model, args.Contains("--fail-selftest"), protocol);
        if (args.Contains("--no-serial") && sim.Device is NewSensor fresh) fresh.Increment = 0; // a new product, before its serial number is assigned
        Console.WriteLine($"SOLVETIA_SERIAL_DEVICES={sim.EnvEntry}");
        Console.WriteLine("commands: fail-selftest [code] | pass-selftest | refuse-writes | accept-writes | quit");
        string? line;
        while ((line = Console.ReadLine()) != null)
        {
            var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            lock (sim.Device.Sync)
                switch (w[0])
                {
                    case "fail-selftest":
                        sim.Device.FailSelfTest = true;
                        if (w.Length > 1) sim.Device.SelfTestFailCode = Convert.ToByte(w[1], 16);
                        break;
                    case "pass-selftest": sim.Device.FailSelfTest = false; break;
                    case "refuse-writes": sim.Device.RefuseWrites = true; break;
                    case "accept-writes": sim.Device.RefuseWrites = false; break;
                    case "quit": sim.Stop(); return 0;
                    default: Console.WriteLine($"unknown command {w[0]}"); continue;
                }
            Console.WriteLine("ok");
        }
        // stdin closed (e.g. started in the background): keep serving until killed
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
