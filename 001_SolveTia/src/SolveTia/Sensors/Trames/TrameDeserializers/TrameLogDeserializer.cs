/*
 * Always wraps the bytes in a TrameLog, which looks for the newline itself.
 */
using SolveTia.Sensors.Trames.TrameReceived;

namespace SolveTia.Sensors.Trames.TrameDeserializers;

public static class TrameLogDeserializer
{
    public static Trame SelectTrameLogDeserializer(byte[] tab)
    {
        return new TrameLog(tab);
    }
}
