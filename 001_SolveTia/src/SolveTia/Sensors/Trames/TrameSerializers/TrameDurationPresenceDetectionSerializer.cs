/*
 * Builds the presence-detection duration trame: header 0xC6, the duration as converted by
 * IntConverters, then a closing byte 0x11.
 */
using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    public static class TrameDurationPresenceDetectionSerializer
    {
        public static byte[] SerializeDurationPresenceDetection(uint duration)
        {
            byte[] tram = new byte[1] { 0xC6 };
            // The parameter is a uint, so a negative duration cannot be passed.
            byte[] durationBytes = IntConverters.IntToByteArray(duration);

           return BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(tram, durationBytes), new byte[1] { 0x11 });     
        }

     
    }
}
