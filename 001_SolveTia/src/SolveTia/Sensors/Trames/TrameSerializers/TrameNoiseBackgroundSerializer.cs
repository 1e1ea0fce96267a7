/*
 * Builds a noise-background trame: header 0x90, the current UTC time in Unix seconds as a 32-bit
 * int, the float factor, then four 0xFF bytes.
 */
using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;
using System;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    static class TrameNoiseBackgroundSerializer
    {
        public static byte[] SerializeConformityDateTrame(float factor)
        {
            byte[] tram = new byte[1] { 0x90 }; 
            // The time comes from the clock at call time, not from a parameter.
            int timestamp = Convert.ToInt32(new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds());
            byte[] tabTimestamp = BitConverter.GetBytes(timestamp);
            return BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(
                BytesConverters.ConcatBytesArray(tram,tabTimestamp),FloatConverts.FloatToByteArray(factor)),
                new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF });
        }
    }
}
