/*
 * Builds the product-date trame: header 0xC2 followed by a 32-bit timestamp.
 */
using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;
using System;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    static class TrameProductDateSerializer
    {
        public static byte[] SerializeProductDateTrame(int timestamp)
        {   

            byte[] tram = new byte[1] { 0xC2, };
            // BitConverter gives four bytes in the platform's byte order, so the trame is always
            // five bytes.
            byte[] tabTimestamp = BitConverter.GetBytes(timestamp);

            return BytesConverters.ConcatBytesArray(tram, tabTimestamp);
        }
    }
}
