/*
 * Chooses the status-frame class from the device that SensorsChecker reports, checked in a fixed
 * order where the first match wins. Only RDetect, RLight, RUsb and VallatraOp are covered. Any
 * other connected device gets null.
 */
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RLight;
using SolveTia.Sensors.VallatraLights.RUSB;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Helpers;

namespace SolveTia.Sensors.Trames.TrameDeserializers;

public static class TrameStatutDeserializer
{
    public static Trame SelectTrameStatutDeserializerDevice(byte[] tab)
    {
        if (SensorsChecker.IsRDetect())
        {
            return new TrameStatutRDetect(tab);
        }

        if (SensorsChecker.IsRLight())
        {
            return new TrameStatutRLight(tab);
        }
        if (SensorsChecker.IsRUsb())
        {
            return new TrameStatutRUsb(tab);
        }
        if (SensorsChecker.IsVallatraOp())
        {
            return new TrameStatutVallatraOp(tab);
        }
        // No covered device is connected, so the frame is not parsed.
        return null;
    }
}
