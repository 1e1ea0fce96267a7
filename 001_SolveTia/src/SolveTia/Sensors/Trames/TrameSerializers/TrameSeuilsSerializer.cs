/*
 * Builds the 0x90 threshold frame with nested ConcatBytesArray calls, so fields are appended left
 * to right after the opcode, innermost call first.
 */
using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Sensors.Trames.TrameSerializers;

internal abstract class TrameSeuilsSerializer
{
    public static byte[] SerializeSeuilsTrame(double doserateLevel1, double doserateLevel2, double cumulateddoseLevel1, double cumulateddoseLevel2)
    {
        // Order: 0x90, doserateLevel1, doserateLevel2, cumulateddoseLevel1, cumulateddoseLevel2,
        // each converted by DoubleConverters.
        return BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray([0x90],DoubleConverters.DoubleToByteArray(doserateLevel1)),DoubleConverters.DoubleToByteArray(doserateLevel2)),DoubleConverters.DoubleToByteArray(cumulateddoseLevel1)),DoubleConverters.DoubleToByteArray(cumulateddoseLevel2));
    }
    public static byte[] SerializeSeuilsTrame(float doserateLevel1, float doserateLevel2, float cumuldose,uint cumuldoseTime)
    {
        // Same order but with FloatConverts, and the last field is cumuldoseTime through
        // IntConverters instead of a fourth level.
        return BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray([0x90],FloatConverts.FloatToByteArray(doserateLevel1)),FloatConverts.FloatToByteArray(doserateLevel2)),FloatConverts.FloatToByteArray(cumuldose)),IntConverters.IntToByteArray(cumuldoseTime));
    }
}
