/*
 * Builds a two-byte trame from header 0x90 and the first array value.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    class TrameDetectionLimitSerializer
    {
        public static byte[] SerializeDetectionLimitTrame(int[] tabint)
        {
            // The cast keeps only the low 8 bits, so 300 becomes 44.
            byte[] trame = new byte[2] { 0x90, (byte)tabint[0] };
            return trame;
        }
    }
}
