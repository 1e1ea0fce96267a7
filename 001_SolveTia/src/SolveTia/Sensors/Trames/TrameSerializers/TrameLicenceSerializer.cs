using SolveTia.VallatraWeb.VallatraWebResponses;
using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;
using System;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    public static class TrameLicenceSerializer
    {
        /// <summary>
        /// Serialisation de la trame de licence
        /// </summary>
        /// <param name="createLicenceResponseJson">Les datas de la licence</param>
        /// <returns>Les bytes de la trame</returns>
        public static byte[] SerializeLicenceTrame(CreateLicenceResponseJson createLicenceResponseJson)
        {
            // 0xE0, the decoded licence id, then the decoded public key, with no lengths or
            // separator between them. Invalid Base64 throws FormatException.
            return BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(new byte[1] { 0xE0 },
                Convert.FromBase64String(createLicenceResponseJson.LicenceId)),
                Convert.FromBase64String(createLicenceResponseJson.LicencePublicKey));
        }

    }
}
