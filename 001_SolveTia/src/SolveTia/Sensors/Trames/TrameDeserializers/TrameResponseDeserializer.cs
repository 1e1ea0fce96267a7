/*
 * Always wraps the bytes in a TrameResponse, which reads the verdict from byte 0.
 */
using SolveTia.Sensors.Trames.TrameReceived;

namespace SolveTia.Sensors.Trames.TrameDeserializers;

public static class TrameResponseDeserializer
{
    public static Trame SelectTrameResponseDeserializer(byte[] tab)
    {
        return new TrameResponse(tab);
    }
}
