/*
 * Works out which sensor model the session holds by comparing GlobalSession.Instance.Sensor, or
 * GlobalOldSensor for the old models, with each model class's Instance using ==. Each single-model
 * check is false when either side is null, so nothing matches before a sensor is set. The family
 * checks OR the single checks together. IsOldSensors covers the box-old and stick models,
 * IsNewSensors the Op, Box, CRN and RadNextGen models, and IsVallatraLights the four light models.
 * The three RadNextGen variant checks also read the Variant number of RadNextGenModel.Instance.
 */
using SolveTia.Sensors.RadNextGen;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RLight;
using SolveTia.Sensors.VallatraLights.RSocket;
using SolveTia.Sensors.VallatraLights.RUSB;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Old;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Sensors.Stick;

namespace SolveTia.Utils.Helpers;

public static class SensorsChecker
{
    public static bool IsOldSensors()
    {
        return IsVallatraBoxOld() || IsVallatraStick();
    }

    public static bool IsNewSensors()
    {
        return IsVallatraOp() || IsVallatraBox() || IsVallatraCrn() || IsRadNextGen();
    }

    public static bool IsVallatraLights()
    {
        return IsRDetect() || IsRLight() || IsRUsb()|| IsRSocket();
    }

    public static bool IsRDetect()
    {
        // Both null tests come first so that a missing session sensor and a missing model instance
        // cannot count as a match.
        return GlobalSession.Instance.Sensor is not null &&
               RDetectModel.Instance is not null &&
               GlobalSession.Instance.Sensor == RDetectModel.Instance;
    }
    
    public static bool IsRLight()
    {
        return GlobalSession.Instance.Sensor is not null &&
               RLightModel.Instance is not null &&
               GlobalSession.Instance.Sensor == RLightModel.Instance;
    }
    
    public static bool IsRUsb()
    {
        return GlobalSession.Instance.Sensor is not null &&
               RUsbModel.Instance is not null &&
               GlobalSession.Instance.Sensor == RUsbModel.Instance;
    }
    
    public static bool IsRSocket()
    {
        return GlobalSession.Instance.Sensor is not null &&
               RSocketModel.Instance is not null &&
               GlobalSession.Instance.Sensor == RSocketModel.Instance;
    }

    public static bool IsVallatraOp()
    {
        return GlobalSession.Instance.Sensor is not null &&
               VallatraOpModel.Instance is not null &&
               GlobalSession.Instance.Sensor == VallatraOpModel.Instance;
    }

    public static bool IsVallatraBox()
    {
        return GlobalSession.Instance.Sensor is not null &&
               VallatraBoxModel.Instance is not null &&
               GlobalSession.Instance.Sensor == VallatraBoxModel.Instance;
    }

    public static bool IsVallatraCrn()
    {
        return GlobalSession.Instance.Sensor is not null &&
               VallatraCrnModel.Instance is not null &&
               GlobalSession.Instance.Sensor == VallatraCrnModel.Instance;
    }

    /// <summary>
    /// Old models are read from GlobalOldSensor, not Sensor, so IsOldSensors and IsNewSensors test
    /// different session fields.
    /// </summary>
    public static bool IsVallatraBoxOld()
    {
        return GlobalSession.Instance.GlobalOldSensor is not null &&
               VallatraBoxOldModel.Instance is not null &&
               GlobalSession.Instance.GlobalOldSensor == VallatraBoxOldModel.Instance;
    }

    public static bool IsVallatraStick()
    {
        return GlobalSession.Instance.GlobalOldSensor is not null &&
               StickModel.Instance is not null &&
               GlobalSession.Instance.GlobalOldSensor == StickModel.Instance;
    }

    public static bool IsRadNextGen()
    {
        return GlobalSession.Instance.Sensor is not null &&
               RadNextGenModel.Instance is not null &&
               GlobalSession.Instance.Sensor == RadNextGenModel.Instance;
    }
    
    public static bool IsRadConnectGP()
    {
        // The && short-circuit reads Variant only after IsRadNextGen has confirmed that
        // RadNextGenModel.Instance is non-null.
        return IsRadNextGen() && (RadNextGenModel.Instance.Variant == 10 || RadNextGenModel.Instance.Variant == 11);
    }
    
    public static bool IsRadConnectPro()
    {
        // Each variant check matches its own pair of codes, and the three pairs do not overlap, so
        // at most one of these three checks can be true.
        return IsRadNextGen() && (RadNextGenModel.Instance.Variant == 20 || RadNextGenModel.Instance.Variant == 21);
    }
    
    public static bool IsVallatraApd()
    {
        return IsRadNextGen() && (RadNextGenModel.Instance.Variant == 30 || RadNextGenModel.Instance.Variant == 31);
    }
}
