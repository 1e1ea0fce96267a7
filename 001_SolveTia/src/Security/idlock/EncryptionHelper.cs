using System;
using System.Text;
using Konscious.Security.Cryptography;

namespace SolveTia.Security
{
    /// <summary>
    /// Cryptographic Helper class for the web services. It encrypts a password with specific parameters.
    /// </summary>
    public static class EncryptionHelper
    {
        /// <summary>
        /// Encrypts a password and returns its ciphertext.
        /// </summary>
        /// <param name="plainText"> The password to encrypt.</param>
        /// <returns> The encrypted password. </returns>
        public static string Encrypt(string plainText)
        {
            var argon2i = new Argon2i(Encoding.UTF8.GetBytes(plainText))
            {
                Iterations = 4,
                DegreeOfParallelism = 1,
                MemorySize = 8192,
                Salt = Encoding.UTF8.GetBytes("<ARGON2_SALT_PLACEHOLDER>")
            };

            return BitConverter.ToString(argon2i.GetBytes(128)).Replace("-", "");
        }
    }
}
