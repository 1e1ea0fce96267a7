using SensorSimulator;
using SolveTia.Appli;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Sensors.Stick;

namespace SolveTia.Tests;

/// <summary>
/// A simulated sensor plugged in and connected through its connection card, as a user does;
/// Dispose disconnects the app (Disconnection.Disconnect) and unplugs the sensor.
/// </summary>
public sealed class SensorSession : IDisposable
{
    public Simulator Sim { get; }

    private SensorSession(Simulator sim) => Sim = sim;

    /// <param name="model">simulator model: op, box, crn, rdetect, rlight, rusb, rsocket, radnextgen, box-old, stick</param>
    /// <param name="card">text of the connection card to tap, e.g. "VallatraOp"</param>
    /// <param name="plug">sets the simulated sensor's state before it is plugged in</param>
    public static SensorSession Connect(string model, string card, double seconds = 3, Action<Simulator> plug = null)
    {
        AppFixture.Run("show");
        var sim = Simulator.Start(model);
        plug?.Invoke(sim);
        // The device list must be in place before the card is tapped, because the tap is when the
        // app looks for the simulated port. Because plug runs before this, the prepared state
        // exists when the app first identifies the sensor.
        Environment.SetEnvironmentVariable("SOLVETIA_SERIAL_DEVICES", sim.EnvEntry);
        AppFixture.Run("tap " + card);
        AppFixture.Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        return new SensorSession(sim);
    }

    public void Dispose()
    {
        // old sensors are disconnected through their own service, as their Disconnect buttons do (it closes their port first)
        MainThread.InvokeOnMainThreadAsync(() => GlobalSession.Instance.GlobalOldSensor switch
        {
            StickModel { UsbStick: { } stick } => stick.DisconnectStick(),
            VallatraBoxOldModel { UsbVallatraBoxOld: { } box } => box.DisconnectVallatraBox(),
            _ => Disconnection.Disconnect(),
        }).Wait(TimeSpan.FromSeconds(10));
        // The app gets half a second to finish disconnecting before the simulator goes away. The
        // variable is then cleared so the next session does not see this device.
        AppFixture.Run("wait 0.5");
        Sim.Stop();
        Environment.SetEnvironmentVariable("SOLVETIA_SERIAL_DEVICES", null);
    }
}
