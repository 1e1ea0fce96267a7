using SolveTia.DependencyServices;
using SolveTia.Sensors;
using SolveTia.Sensors.Old;
using SolveTia.Sensors.RadNextGen;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RLight;
using SolveTia.Sensors.VallatraLights.RSocket;
using SolveTia.Sensors.VallatraLights.RUSB;
using SolveTia.Sensors.VallatraOp;

namespace SolveTia;

/// <summary>
/// Session globale de l'application : capteur connecté et service USB
/// </summary>
public class GlobalSession
{
    public static GlobalSession Instance { get; } = new();

    private SensorModel? _sensor;

    /// <summary>
    /// Service USB des nouveaux capteurs
    /// </summary>
    public IUsb UsbService { get; } = new Services.UsbService();

    /// <summary>
    /// Capteur connecté, remplacé à chaque trame d'identification
    /// </summary>
    public SensorModel? Sensor
    {
        get => _sensor;
        set
        {
            if (value != null)
            {
                // Les logs sont conservés d'une identification à l'autre
                value.LogsList ??= _sensor?.LogsList ?? new List<string>();
            }
            _sensor = value;
            switch (value)
            {
                case VallatraOpModel op: VallatraOpModel.Instance = op; break;
                case VallatraBoxModel box: VallatraBoxModel.Instance = box; break;
                case VallatraCrnModel crn: VallatraCrnModel.Instance = crn; break;
                case RadNextGenModel rad: RadNextGenModel.Instance = rad; break;
                case RDetectModel rdetect: RDetectModel.Instance = rdetect; break;
                case RLightModel rlight: RLightModel.Instance = rlight; break;
                case RUsbModel rusb: RUsbModel.Instance = rusb; break;
                case RSocketModel rsocket: RSocketModel.Instance = rsocket; break;
                case null:
                    VallatraOpModel.Instance = null;
                    VallatraBoxModel.Instance = null;
                    VallatraCrnModel.Instance = null;
                    RadNextGenModel.Instance = null;
                    RDetectModel.Instance = null;
                    RLightModel.Instance = null;
                    RUsbModel.Instance = null;
                    RSocketModel.Instance = null;
                    break;
            }
        }
    }

    /// <summary>
    /// Ancien capteur connecté (VallatraBox ancienne génération, VallatraStick)
    /// </summary>
    public SensorOldModel? GlobalOldSensor { get; set; }

    /// <summary>
    /// Taille de la dernière trame envoyée au capteur
    /// </summary>
    public int LastTrameSizeSend { get; set; }
}
