/*
 * Picks the data-frame class from the device that SensorsChecker reports as connected, not from
 * the frame bytes, and hands the raw array to that class's constructor. The checks run in a fixed
 * order and the first true one wins. If no device matches, null is returned, so callers must
 * handle a null Trame.
 */
using SolveTia.Sensors.RadNextGen;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Helpers;

namespace SolveTia.Sensors.Trames.TrameDeserializers;

public static class TrameDatasDeserializer
{
    public static Trame SelectTrameDatasDeserializerDevice(byte[] tab)
    {
        if (SensorsChecker.IsRDetect())
        {
            return new TrameDatasRDetect(tab);
        }

        if (SensorsChecker.IsVallatraOp())
        {
            return new TrameDatasVallatraOp(tab);
        }

        if (SensorsChecker.IsVallatraBox())
        {
            return new TrameDatasVallatraBox(tab);
        }

        if (SensorsChecker.IsVallatraCrn())
        {
            return new TrameDatasVallatraCrn(tab);
        }

        if (SensorsChecker.IsRadNextGen())
        {
            return new TrameDatasRadNextGen(tab);
        }
        // No device matched, so the bytes are left unparsed.
        return null;
    }
}
