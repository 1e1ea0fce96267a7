using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;
using System.Text;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    public static class TrameDomainSerializer
    {
        /// <summary>
        /// Serialise la trame avec le nom de domaine 
        /// </summary>
        /// <param name="url">Le nom de domaine</param>
        /// <returns>Le tableau de byte correspondant à la trame</returns>
        public static byte[] SerializeDomainTrame(string url)
        {
            // 0xE2, the ASCII bytes of the name, then one zero byte as terminator; a 10-character
            // name gives 12 bytes.
            return BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(
                new byte[1] { 0xE2 },
                Encoding.ASCII.GetBytes(url)),
                new byte[1]);
        }
    }
}
