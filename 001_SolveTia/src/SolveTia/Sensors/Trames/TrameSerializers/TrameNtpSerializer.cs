using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;
using System.Text;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    public static class TrameNtpSerializer
    {
        /// <summary>
        /// Serialisation de la trame optionnelle Ntp serveur pour Dosimètre
        /// </summary>
        /// <param name="ntp">Le NTP serveur</param>
        /// <returns>Le tableau de bytes</returns>
        public static byte[] SerializeNtpTrame(string ntp)
        {

            // 0xC8, the ASCII bytes of the server name, then a zero terminator; non-ASCII
            // characters are encoded as '?'.
            return BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(new byte[1] { 0xC8 },
            Encoding.ASCII.GetBytes(ntp)), new byte[1]);
        }

    }
}
