/*
 * Parses the same semicolon-separated licence line as OldLicence, creating an ephemeral key pair
 * and deriving ZeroKey from a Diffie-Hellman secret with the licence public key. It can only run
 * the clear key exchange through VerifyLicence, and OldVallatraWebService's overload for this type
 * posts the JSON unchanged.
 */
using Org.BouncyCastle.Utilities.Encoders;
using SolveTia.Components.Dialogs;
using SolveTia.VallatraWeb.VallatraWebOld;
using SolveTia.Security;
using SolveTia.Utils.Converters.TypesConverters;
using System;
using System.Text;
using System.Threading.Tasks;

namespace SolveTia.VallatraWeb.VallatraWebOld
{
    public class VallatraOpLicence
    {

        public string CryptoDevice { get; set; }

        public string LicenceId { get; set; }

        public byte[] ZeroKey { get; set; }

        private string Version { get; set; }

        public string UrlVallatraWeb { get; set; }

        private readonly string LicencePublicKey;

        private byte[] PrivateKey { get; }

        private byte[] PublicKey { get; }

        public readonly string ApiVallatraWeb;

        /// <summary>
        /// The line needs at least six fields (0 version, 1 licence id, 2 Base64 public key, 5
        /// URL); with fewer, an IndexOutOfRangeException is thrown.
        /// </summary>
        public VallatraOpLicence(string line)
        {
            // Generate public-private pair for DH ECDH
            var keyPair = Crypto.GenerateKeyPair();
            PrivateKey = keyPair.Item1;
            PublicKey = keyPair.Item2;

            // Decrypt the version and the license ID from the licence key
            var parts = line.Split(';');
            Version = parts[0];
            LicenceId = parts[1];
            //Public Key
            LicencePublicKey = parts[2];
            CryptoDevice = Hex.ToHexString(Crypto.RandomBytes(128)).Substring(0, 32);
            //Url_riumweb
            UrlVallatraWeb = parts[5];

            // Always appends /api with no check for an existing suffix, so a URL already ending in
            // /api becomes .../api/api.
            ApiVallatraWeb = UrlVallatraWeb + "/api";
            
            // Runs last because InitDh reads PrivateKey and LicencePublicKey assigned above; the
            // salt is SHA-256 of the text "0", as in OldLicence.
            ZeroKey = Crypto.HKDF(32, InitDh(), Crypto.Sha256(Encoding.UTF8.GetBytes(0 + "")), Encoding.UTF8.GetBytes("VallatraKeyDerivation"));
        }

        public async Task<Boolean> VerifyLicence()
        {
            byte[] hash = Crypto.Sha256(BytesConverters.ConcatBytesArray(PublicKey, Convert.FromBase64String(LicencePublicKey)));
            string data = "{\"clepubliquea\":\"" + Base64.ToBase64String(PublicKey) + "\",\"idappli\":\"" + Base64.ToBase64String(Hex.Decode(CryptoDevice)) + "\",\"idqr\":\"" + LicenceId + "\",\"sha\" : \"" + Base64.ToBase64String(hash) + "\"}";

            return await OldVallatraWebService.Instance.SendData(this, "/qr_v3", data);
        }

        public byte[] InitDh()
        {
            return Crypto.DH(Hex.Decode(Base64Converters.Base64ToHex(LicencePublicKey)), Hex.Decode(Hex.ToHexString(PrivateKey)));
        }
    }
}
