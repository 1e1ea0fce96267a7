using System;

namespace SolveTia.Utils.Converters.TypesConverters;

public static class DoubleConverters
{
    /// <summary>
    /// Convert double to byte array
    /// </summary>
    public static byte[] DoubleToByteArray(this double number)
    {
        // Eight bytes in platform byte order, readable with ConvertBytesArrayToDouble on the same
        // host.
        return BitConverter.GetBytes(number);
    }
}
