using System;

namespace SolveTia.Utils.Converters.TypesConverters;

public static class FloatConverts
{
    /// <summary>
    /// Convert float to byte array
    /// </summary>
    public static byte[] FloatToByteArray(this float number)
    {
        // Four bytes in platform byte order, readable with ConvertBytesArrayToFloat on the same
        // host.
        return BitConverter.GetBytes(number);
    }
}
