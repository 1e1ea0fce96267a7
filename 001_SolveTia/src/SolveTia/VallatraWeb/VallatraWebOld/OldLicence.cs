/*
 * Holds one licence read from a semicolon-separated line and encrypts JSON messages for the
 * VallatraWeb API with keys derived from it. The constructor creates an ephemeral key pair,
 * derives ZeroKey from a Diffie-Hellman secret with the licence public key, and builds the API
 * base URL. VerifyLicence sends the key exchange in clear through OldVallatraWebService. Later
 * payloads go through PrepareMsg, which derives a fresh key from ZeroKey for each value of a
 * lock-guarded message counter.
 */
using Org.BouncyCastle.Utilities.Encoders;
using SolveTia.Security;
using SolveTia.Utils.Converters.TypesConverters;
using System;
using System.Text;
using System.Threading.Tasks;

namespace SolveTia.VallatraWeb.VallatraWebOld
{
    public class OldLicence
    {
        /// <summary>
        /// Guards messageCounter so two PrepareMsg calls on one instance never reuse a counter
        /// value and its derived key.
        /// </summary>
        private object isLock = new object();

        /// <summary>
        /// Next counter for PrepareMsg; it advances only after a successful encryption, so a failed
        /// message leaves it unchanged.
        /// </summary>
        private int messageCounter = 0;

        public string CryptoDevice { get; set; }

        public string LicenceId { get; set; }

        public byte[] ZeroKey { get; set; }

        private string Version { get; }

        public string UrlVallatraWeb { get; set; }

        private readonly string LicencePublicKey;

        private byte[] PrivateKey { get; }

        private byte[] PublicKey { get; }
        
        public readonly string ApiVallatraWeb;

        /// <summary>
        /// The line needs at least six ';'-separated fields (0 version, 1 licence id, 2 Base64
        /// licence public key, 5 server URL); with fewer, an IndexOutOfRangeException is thrown.
        /// </summary>
        public OldLicence(string line)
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
            // 128 random bytes give 256 hex characters; keeping the first 32 characters yields a
            // 16-byte id once hex-decoded.
            CryptoDevice = Hex.ToHexString(Crypto.RandomBytes(128)).Substring(0, 32);
            //Url_riumweb
            UrlVallatraWeb = parts[5];
            ApiVallatraWeb = UrlVallatraWeb;
            // Adds /api only when it is missing, so a base URL gains the suffix while one that
            // already ends in /api stays as it is.
            if(UrlVallatraWeb.EndsWith("/api") == false)
            {
                ApiVallatraWeb = ApiVallatraWeb + "/api";
            }
            
            // Runs last because InitDh reads PrivateKey and LicencePublicKey set above; yields a
            // 32-byte root key salted with SHA-256 of the text "0".
            ZeroKey = Crypto.HKDF(32, InitDh(), Crypto.Sha256(Encoding.UTF8.GetBytes(0 + "")), Encoding.UTF8.GetBytes("VallatraKeyDerivation"));
        }

        public async Task<Boolean> VerifyLicence()
        {
            // Binds both public keys: SHA-256 over this device's public key followed by the
            // Base64-decoded licence public key.
            byte[] hash = Crypto.Sha256(BytesConverters.ConcatBytesArray(PublicKey, Convert.FromBase64String(LicencePublicKey)));
            string data = "{\"clepubliquea\":\"" + Base64.ToBase64String(PublicKey) + "\",\"idappli\":\"" + Base64.ToBase64String(Hex.Decode(CryptoDevice)) + "\",\"idqr\":\"" + LicenceId + "\",\"sha\" : \"" + Base64.ToBase64String(hash) + "\"}";

            return await OldVallatraWebService.Instance.SendData(this, "/qr_v3", data);
        }

        public string PrepareMsg(string jsonData)
        {
            lock (isLock)
            {
                var send = "";
                // Only version 3 produces a body; any other version returns an empty string.
                if (Version.Equals("3"))
                {
                    int counter = messageCounter;
                    // 44 bytes per message, salted with SHA-256 of the counter text (for example
                    // "5"); bytes 0-31 become key1 and 32-43 become key2.
                    byte[] key = Crypto.HKDF(44, ZeroKey, Crypto.Sha256(Encoding.UTF8.GetBytes(counter + "")), Encoding.UTF8.GetBytes("VallatraKeyDerivation"));

                    byte[] key1 = GetByte(key, 0, 32);
                    byte[] key2 = GetByte(key, 32, 12);
                    try
                    {
                        var enc = Crypto.Encrypt(
                            Encoding.UTF8.GetBytes(jsonData), //msg
                            key1, key2); // ECHANGE

                        // Here LicenceId must be hex, whereas VerifyLicence sends it raw; any
                        // decoding or encryption exception is swallowed and the empty string is
                        // returned.
                        send = "{\"iddevice\":\"" + Base64.ToBase64String(Hex.Decode(CryptoDevice))
                            + "\",\"qrid\":\"" + Base64.ToBase64String(Hex.Decode(LicenceId))
                            + "\",\"encrypted\":\"" + Base64.ToBase64String(enc.Item1)
                            + "\",\"mac\":\"" + Base64.ToBase64String(enc.Item2)
                            + "\",\"compteur\":" + counter + "}";
                        messageCounter = counter + 1;
                    }
                    catch (Exception)
                    {
                    }

                }
                return send;
            }
        }

        public byte[] InitDh()
        {
            // Both arguments end up as raw bytes: the licence key decoded from Base64, and the
            // private key unchanged after the hex round trip.
            return Crypto.DH(Hex.Decode(Base64ToHex(LicencePublicKey)), Hex.Decode(Hex.ToHexString(PrivateKey)));
        }

        private static string Base64ToHex(string b64)
        {
            return Hex.ToHexString(Base64.Decode(b64));
        }

        /// <summary>
        /// Copies length bytes starting at start; throws IndexOutOfRangeException when start +
        /// length exceeds tab.Length.
        /// </summary>
        public static byte[] GetByte(byte[] tab, int start, int length)
        {
            byte[] tabFinal = new byte[length];
            for (int i = 0; i < length; i++)
            {
                tabFinal[i] = tab[i + start];
            }
            return tabFinal;
        }
    }
}
