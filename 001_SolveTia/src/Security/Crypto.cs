using System;
using System.Text;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.EC;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC.Rfc7748;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Encoders;
using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Security
{
    /// <summary>
    /// Static helpers for key agreement, hashing, HKDF and AES-GCM. The protected constructor stops
    /// callers from creating instances, but subclasses can still call it.
    /// </summary>
    class Crypto
    {
        protected Crypto()
        {
        }

        private static readonly char[] hexArray = "0123456789ABCDEF".ToCharArray();

        /// <summary>
        /// Create a random private key and the public key derived from it
        /// </summary>
        /// <returns>Tuple containing random private key and public key.</returns>
        public static Tuple<byte[], byte[]> GenerateKeyPair()
        {
            SecureRandom rnd = new SecureRandom();
            var pkA = new byte[X25519.PointSize];
            rnd.NextBytes(pkA);
            var skA = new byte[X25519.PointSize];
            X25519.ScalarMultBase(pkA, 0, skA, 0);

            return Tuple.Create(pkA, skA);
        }

        /// <summary>
        /// Using a public key and a private random key, generate a "shared secret key" based on Diffie-Hellman. The ephemeral key is a public key sent by client, and random key is the private key
        /// </summary>
        /// <param name="pk"> ephemeral key</param>
        /// <param name="sk"> private key </param>
        /// <returns> That's the shared secret key."</returns>
        public static BigInteger DH(AsymmetricKeyParameter pk, AsymmetricKeyParameter sk)
        {
            ECDHBasicAgreement aKeyAgree = new ECDHBasicAgreement();
            aKeyAgree.Init(sk);
            BigInteger sharedSecretA = aKeyAgree.CalculateAgreement(pk);
            return sharedSecretA;
        }

        /// <summary>
        /// Using a public key and a private random key, generate a "shared secret key" based on Diffie-Hellman. The ephemeral key is a public key sent by client, and random key is the private key
        /// </summary>
        /// <param name="pk"> ephemeral key</param>
        /// <param name="sk"> private key </param>
        /// <returns> That's the shared secret key."</returns>
        public static byte[] DH(byte[] pk, byte[] sk)
        {
            // 32 bytes is the X25519 point size, which is the length of the agreement result.
            var sharedSecret = new byte[32];

            X25519.ScalarMult(sk, 0, pk, 0, sharedSecret, 0);
            X25519.CalculateAgreement(sk, 0, pk, 0, sharedSecret, 0);

            return sharedSecret;
        }

        /// <summary>
        /// HKDF over SHA-256. The output length is capped at 255 * 32 = 8160 bytes.
        /// </summary>
        public static byte[] HKDF(int length, byte[] key, byte[] salt, byte[] info)
        {
            var digest = new Sha256Digest();
            var output = new byte[length];
            HkdfParameters parameters = new HkdfParameters(key, salt, info);
            HkdfBytesGenerator hkdf = new HkdfBytesGenerator(digest);
            hkdf.Init(parameters);
            hkdf.GenerateBytes(output, 0, length);

            return output;
        }

        /// <summary>
        /// Concat licenceKey and Sha256 it
        /// </summary>
        /// <param name="devicelicencekey">b64Encoded ClientLicencePubKey</param>
        /// <returns>Sha256 -> Encoded in b64.</returns>
        public static string Sha256WithPublicLicenceKeyAndDevice(string devicelicencekey,
            string publiclicencekey)
        {
            byte[] app_clientblock = Convert.FromBase64String(devicelicencekey);
            app_clientblock = app_clientblock.ConcatBytesArray(Convert.FromBase64String(publiclicencekey));

            var sha256Digest = new Sha256Digest();
            byte[] hashback = new byte[sha256Digest.GetDigestSize()];
            sha256Digest.BlockUpdate(app_clientblock, 0, app_clientblock.Length);
            sha256Digest.DoFinal(hashback, 0);
            return Base64.ToBase64String(hashback);
        }

        public static byte[] Sha256(byte[] input)
        {
            Sha256Digest sha256Digest = new Sha256Digest();
            byte[] hashback = new byte[sha256Digest.GetDigestSize()];
            sha256Digest.BlockUpdate(input, 0, input.Length);
            sha256Digest.DoFinal(hashback, 0);
            return hashback;
        }

        /// <summary>
        /// Generate n bits of random Bits
        /// </summary>
        /// <param name="bits">number of Bits - 128 = GUID, 256-512 are encryption key</param>
        /// <returns></returns>
        public static byte[] RandomBytes(int bits)
        {
            SecureRandom srandom = SecureRandom.GetInstance("SHA1PRNG");
            var pkA = new byte[bits/8];
            srandom.NextBytes(pkA);
            return pkA;
        }


        /// <summary>
        /// Return private key as HexaStirng
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] PrivateKeyHexa(AsymmetricKeyParameter key)
        {
            // BigInteger.ToByteArray is signed big-endian, so a leading 0x00 is added when the top
            // bit is set. The result can therefore be 33 bytes. BytesToPrivateKey reads this same
            // signed form back.
            return ((ECPrivateKeyParameters) key).D.ToByteArray();
        }

        /// <summary>
        /// Return public key as HexaStirng
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] PublicKeyHexa(AsymmetricKeyParameter key)
        {
            // Compressed point encoding is one 02/03 prefix byte plus the 32-byte X coordinate, so
            // 33 bytes.
            return ((ECPublicKeyParameters) key).Q.GetEncoded(true); 
        }

        /// <summary>
        /// Create parameter for private key from hexastring 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static AsymmetricKeyParameter BytesToPrivateKey(byte[] key)
        {
            // These parameter objects use the Weierstrass form of curve25519. They cannot be
            // swapped with the raw 32-byte X25519 keys used by GenerateKeyPair and DH(byte[],
            // byte[]).
            X9ECParameters p =
                CustomNamedCurves.GetByName("curve25519");
            ECDomainParameters parameters = new ECDomainParameters(p.Curve, p.G, p.N, p.H, p.GetSeed());
            ECPrivateKeyParameters priv = new ECPrivateKeyParameters(new BigInteger(key), parameters);

            return priv;
        }

        /// <summary>
        /// Create parameter for private key from hexastring 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static AsymmetricKeyParameter BytesToPublicKey(byte[] key)
        {
            X9ECParameters p =
                CustomNamedCurves.GetByName("curve25519");
            ECDomainParameters parameters = new ECDomainParameters(p.Curve, p.G, p.N, p.H, p.GetSeed());
            // DecodePoint accepts compressed or uncompressed encodings and throws on bytes that
            // are not a point on the curve.
            ECPublicKeyParameters param = new ECPublicKeyParameters(parameters.Curve.DecodePoint(key),
                parameters);
            return param;
        }

        public static byte[] Aes256IV()
        {
            try
            {
                // 96 bits gives a 12-byte nonce, which is the nonce size GCM handles without extra
                // hashing.
                return RandomBytes(96);
            }
            catch (Exception e)
            {
                throw new Exception("Aes256IV : " + e.StackTrace);
            }
        }

        /// <summary>
        /// Encrypt using Aes256
        /// </summary>
        /// <param name="input"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <returns>Encryption output and Mac</returns>
        public static Tuple<byte[], byte[]> Encrypt(byte[] input, byte[] key, byte[] iv)
        {
            GcmBlockCipher cipher = new GcmBlockCipher(new AesEngine());
            // 128 is the tag length in bits. The null argument means no associated data is
            // authenticated.
            AeadParameters parameters = new AeadParameters(new KeyParameter(key), 128, iv, null); //Nonce
            cipher.Init(true, parameters);
            // GetOutputSize is input length plus the 16-byte tag, so a 20-byte input fills 36
            // bytes.
            byte[] encBytes = new byte[cipher.GetOutputSize(input.Length)];
            int len = cipher.ProcessBytes(input, 0, input.Length, encBytes, 0);
            cipher.DoFinal(encBytes, len);
            
            // The first input.Length bytes are the ciphertext and the tag is returned separately.
            // For a 20-byte input that is 20 bytes of data and a 16-byte MAC.
            byte[] data = new byte[input.Length];
            Array.Copy(encBytes, data, data.Length);
            byte[] mac = cipher.GetMac();
            
            return Tuple.Create(data, mac);
        }
        
        public static string ToHex(byte[] tab)
        {
            char[] hexChars = new char[tab.Length * 2];
            for (int j = 0; j < tab.Length; j++)
            {
                int v = tab[j] & 0xFF;
                // The high nibble comes first in uppercase, so 0xAB becomes "AB" and 0x0F becomes
                // "0F".
                hexChars[j * 2] = hexArray[v >> 4];
                hexChars[j * 2 + 1] = hexArray[v & 0x0F];
            }

            return new string(hexChars);
        }
        
        
        /// <summary>
        /// Authentify the remote sender with a key and data
        /// </summary>
        /// <param name="text"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] Hash(string text, string key)
        {
            HMac hmac256 = new HMac(new Sha256Digest());
            hmac256.Init(new KeyParameter(Encoding.UTF8.GetBytes(key)));
            var hash = new byte[hmac256.GetMacSize()];
            var bytesText = Encoding.UTF8.GetBytes(text);
            hmac256.BlockUpdate(bytesText, 0, bytesText.Length);
            hmac256.DoFinal(hash, 0);
            return hash;
        }

        
        // Turn Hexa String to ByteArray
        public static byte[] ToByte(string s)
        {
            // An odd length is left-padded with "0": "ABC" becomes "0ABC", which gives {0x0A,
            // 0xBC}. An empty string gives an empty array. A non-hex character makes
            // Convert.ToInt32 throw FormatException.
            if (s.Length % 2 != 0)
            {
                s = "0" + s;
            }

            int NumberChars = s.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = (byte) ((Convert.ToInt32(s.Substring(i, 1), 16) << 4) +
                                       Convert.ToInt32(s.Substring(i + 1, 1), 16));
            return bytes;
        }
    }
}
