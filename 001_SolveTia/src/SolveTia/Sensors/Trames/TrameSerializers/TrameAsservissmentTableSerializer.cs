/*
 * Builds the outgoing trame for a table of floats: a leading byte 0x92, then each value as
 * converted by FloatConverts, kept in array order.
 */
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    public class TrameAsservissmentTableSerializer
    {
        public static byte[] SerializeAsservissmentTableTrame(float[] tabValue)
        {

            byte[] trame = new byte[1] { 0x92 };
            // An empty array yields only the one-byte header.
            foreach (float value in tabValue)
            {
                byte[] result = FloatConverts.FloatToByteArray(value);
                trame = BytesConverters.ConcatBytesArray(trame, result);
               
            }

            return trame;
        }

    }
}
