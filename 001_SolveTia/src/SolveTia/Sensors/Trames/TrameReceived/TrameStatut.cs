/*
 * Base for status frames. The expected Size depends on the connected device: 7 for VallatraOp and
 * 6 for VallatraLights devices. For any other device, this constructor leaves Size untouched.
 * Subclasses fill the fields through SetStatut.
 */
using SolveTia.Utils.Helpers;

namespace SolveTia.Sensors.Trames.TrameReceived;

public abstract class TrameStatut : Trame
{
    public TrameStatut() : base(TrameTypes.TRAME_TYPE.STATUT_TRAME)
    {
        if (SensorsChecker.IsVallatraOp())
        {
            Size = 7;
        }
        else if (SensorsChecker.IsVallatraLights())
        {
            Size = 6;
        }
    }

    public SENSOR_OPERATING_MODE OperatingModeTrameStatut { get; set; }
    public SENSOR_STATUT StatutTrameStatut { get; set; }
    public int BatteryLevel { get; set; }

    public abstract void SetStatut();
}
