/*
 * Always builds a TrameLicence from the raw bytes, and that class decides the size and content.
 */
using SolveTia.Sensors.Trames.TrameReceived;

namespace SolveTia.Sensors.Trames.TrameDeserializers;

public static class TrameLicenceResponseDeserializer
{
    public static Trame SelectTrameLicenceDeserializerDevice(byte[] tab)
    {
        return new TrameLicence(tab);
    }
}
