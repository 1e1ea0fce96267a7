/*
 * Builds an SSID frame: the opcode, the ASCII bytes of tabstring[0], then a 0x00 terminator.
 * Encoding.ASCII turns non-ASCII characters into '?'. tabstring must be non-null with at least one
 * entry.
 */
using SolveTia.Utils.Converters.TypesConverters;
using System.Text;

namespace SolveTia.Sensors.Trames.TrameSerializers;

internal class TrameSsidSerializer
{
    public static byte[] SerializeSsidTrame(byte Opcode, string[] tabstring)
    {
        return BytesConverters.ConcatBytesArray(
            BytesConverters.ConcatBytesArray(
                [
                    Opcode
                ],
                Encoding.ASCII.GetBytes(tabstring[0])),
            [0x00]);
    }
}
