/*
 * Wraps any received byte array in a TrameAsservissmentTableVallatraOp without reading its bytes
 * or checking which device is connected.
 */
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames.TrameReceived;

namespace SolveTia.Sensors.Trames.TrameDeserializers;

public abstract class TrameAsservissmentTableDeserializer
{
    public static Trame SelectTrameAsservissmentTableDeserializer(byte[] tab)
    {
        return new TrameAsservissmentTableVallatraOp(tab);
    }
}
