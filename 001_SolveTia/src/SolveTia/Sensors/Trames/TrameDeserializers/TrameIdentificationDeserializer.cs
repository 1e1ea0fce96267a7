/*
 * Unlike the data and status deserializers, this one picks the device from the frame itself: byte
 * index 2 holds a device code, and each known code maps to one identification class that parses
 * the whole array.
 */
using SolveTia.Sensors.RadNextGen;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RLight;
using SolveTia.Sensors.VallatraLights.RSocket;
using SolveTia.Sensors.VallatraLights.RUSB;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames.TrameReceived;

namespace SolveTia.Sensors.Trames.TrameDeserializers;

public static class TrameIdentificationDeserializer
{
    public static Trame SelectTrameIdentificationDeserializerDevice(byte[] tab)
    {
        // The array must hold at least three bytes, or indexing throws IndexOutOfRangeException
        // before any case is tested. For example, F0 00 0B builds a TrameIdentificationRLight.
        switch (tab[2])
        {
            case 0x0A:
                return new TrameIdentificationRDetect(tab);
            case 0x0B:
                return new TrameIdentificationRLight(tab);
            case 0x0C:
                return new TrameIdentificationUsb(tab);
            case 0x13:
                return new TrameIdentificationRSocket(tab);
            case 0x05: // Le code est pour Vallatra'Op
                return new TrameIdentificationVallatraOp(tab);
            case 0x03:
                return new TrameIdentificationVallatraBox(tab);
            case 0x12:
                return new TrameIdentificationVallatraCRN(tab);
            case 0x06:
                return new TrameIdentificationRadNextGen(tab);
            // Unknown device codes give null, and no exception is thrown.
            default:
                return null;
        }
    }
}
