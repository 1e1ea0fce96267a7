using System;

namespace SolveTia.Utils.Converters.TypesConverters;

public static class IntConverters
{
    /// <summary>
    /// convert uint to byte array
    /// </summary>
    public static byte[] IntToByteArray(this uint number)
    {
        // Four bytes in platform byte order: 0x01020304 gives {04,03,02,01} on little-endian
        // hosts.
        return BitConverter.GetBytes(number);
    }
}
