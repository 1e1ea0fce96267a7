using Org.BouncyCastle.Utilities.Encoders;
using SolveTia.VallatraWeb.VallatraWebOld;
using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;
using System;
using System.Text;

namespace SolveTia.Sensors.Trames.TrameSerializers
{
    class TrameLicenceVallatraOpSerializer
    {

        /// <summary>
        /// Serialise la trame de la licence VallatraOp
        /// </summary>
        /// <param name="vallatraOpLicence">La licence VallatraOp</param>
        /// <returns>Le tableau de byte correspondant à la tarme</returns>
        public static byte[] SerializeLicenceVallatraOpTrame(VallatraOpLicence vallatraOpLicence)
        {
            // Field order is fixed: 0xC2, hex-decoded CryptoDevice (DecodeStrict rejects odd
            // length or non-hex), Base64 licence id, ZeroKey as raw bytes, the UTF-8 URL, then one
            // zero byte. No length prefixes are written.
            return BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(BytesConverters.ConcatBytesArray(
                  new byte[1] { 0xC2 },
                  Hex.DecodeStrict(vallatraOpLicence.CryptoDevice)),//Les octets du cryptodevice
                  Convert.FromBase64String(vallatraOpLicence.LicenceId)), //Les bytes de la licence
                  vallatraOpLicence.ZeroKey), //Clé 0
                  Encoding.UTF8.GetBytes(vallatraOpLicence.UrlVallatraWeb)),//L'encodage de l'url
                  new byte[1] { 0x00 });//Ajout du byte 0 à la fin de l'URL
        }
    }
}
