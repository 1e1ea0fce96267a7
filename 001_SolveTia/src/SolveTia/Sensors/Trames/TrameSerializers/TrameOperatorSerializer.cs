using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;
using System.Text;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    public static class TrameOperatorSerializer {

        /// <summary>
        /// Sérialisation la trame Operator
        /// </summary>
        /// <param name="userId">User</param>
        /// <param name="userName">UserName</param>
        /// <returns>Le tableau de byte correspondant à la trame</returns>
        public static byte[] SerializeOperatorTrame(uint userId, string userName)
        {

            // 0xC4, the userId bytes, the ASCII user name, then a zero terminator. Non-ASCII
            // characters in the name are sent as '?'.
            return BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(
                 BytesConverters.ConcatBytesArray(new byte[1] { 0xC4 },
                 IntConverters.IntToByteArray(userId)),
                 Encoding.ASCII.GetBytes(userName)),
                 new byte[1]);
        }
    }
}
