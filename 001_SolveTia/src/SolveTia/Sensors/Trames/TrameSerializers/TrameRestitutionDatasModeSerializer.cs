/*
 * Builds two trames: the restitution period as header 0xCA plus a 16-bit value, and the
 * restitution mode as header 0xC4 plus the enum value cast to one byte.
 */
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;
using System;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    static class TrameRestitutionDatasModeSerializer
    {
        public static byte[] SerializeRestitutionDatasPeriodTrame(ushort time)
        {

            byte[] tram = new byte[1] { 0xCA };
            // A ushort gives two bytes in the platform's byte order, so the period trame is three
            // bytes.
            byte[] timeBytes = BitConverter.GetBytes(time);
            return BytesConverters.ConcatBytesArray(tram, timeBytes);
        }



        public static byte[] SerializeRestitutionDatasModeTrame(RESTITUTION_DATAS_MODE restitutionDatasMode)
        {
            return new byte[2] { 0xC4, (byte)restitutionDatasMode };
        }
    }
}
