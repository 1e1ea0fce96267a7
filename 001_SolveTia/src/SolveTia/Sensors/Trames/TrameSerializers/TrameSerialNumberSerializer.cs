/*
 * Builds the 0xF2 serial-number frame: the opcode, the low bytes of tabint[0] and tabint[1], then
 * tabint[2] as four BitConverter bytes in platform byte order. tabint needs at least three
 * entries.
 */
using System;
using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Sensors.Trames.TrameSerializers;

internal class TrameSerialNumberSerializer
{
    public static byte[] SerializeSerialNumberTrame(int[] tabint)
    {
        return BytesConverters.ConcatBytesArray([0xF2, (byte)tabint[0], (byte)tabint[1]],BitConverter.GetBytes(tabint[2]));
    }
}
