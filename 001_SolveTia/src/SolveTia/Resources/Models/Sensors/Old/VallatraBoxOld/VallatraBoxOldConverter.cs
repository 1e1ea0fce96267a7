using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SolveTia.Sensors.Old.VallatraBoxOld
{
    /// <summary>
    /// Acteur centralisant des méthodes de conversions statiques spécifiques au Vallatra Box
    /// </summary>
    public static class VallatraBoxOldConverter
    {
        /// <summary>
        /// Convertit de l'hexadecimal string à l'hexadecimal bytes
        /// </summary>
        /// <param name="hexString">Chaine de caractères d'octets hexadécimaux</param>
        /// <returns>Tableau d'octets</returns>
        public static byte[] HexStringToBytes(string hexString)
        {
            // Two hex digits per byte, for example "0A1F" gives {0x0A, 0x1F}. A non-hex character
            // makes Convert.ToByte throw FormatException.
            if (hexString == null)
                throw new ArgumentNullException("hexString");
            if (hexString.Length % 2 != 0)
                throw new ArgumentException("hexString must have an even length", "hexString");

            byte[] bytes = new byte[hexString.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                string currentHex = hexString.Substring(i * 2, 2);
                bytes[i] = Convert.ToByte(currentHex, 16);
            }
            return bytes;
        }

        public static string BinaryStringToHexString(string binary)
        {
            // Null or empty input is returned unchanged rather than throwing.
            if (String.IsNullOrEmpty(binary))
                return binary;

            StringBuilder result = new StringBuilder(binary.Length / 8 + 1);

            int mod4Len = binary.Length % 8;
            // Zeros are added on the left so the numeric value is kept, for example "101" becomes
            // "00000101", which gives "05".
            if (mod4Len != 0)
            {
                // pad to length multiple of 8
                binary = binary.PadLeft(((binary.Length / 8) + 1) * 8, '0');
            }

            for (int i = 0; i < binary.Length; i += 8)
            {
                String eightBits = binary.Substring(i, 8);
                result.AppendFormat("{0:X2}", Convert.ToByte(eightBits, 2));
            }

            return result.ToString();
        }

        /// <summary>
        /// Convertit un tableau d'octets en chaine de caractères
        /// </summary>
        /// <param name="tab">Tableau d'octets</param>
        /// <returns>Chaine de caractères</returns>
        public static string ToBinaryString(byte[] tab)
        {
            var sb = new StringBuilder();
            foreach (var b in tab)
            {
                // Every byte becomes exactly eight digits, for example {5, 255} gives
                // "0000010111111111".
                sb.Append(Convert.ToString(b, 2).PadLeft(8, '0'));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Convertit un caractère en tableau d'octets hexadecimaux
        /// </summary>
        /// <param name="hex">Caractère</param>
        /// <returns>Tableau d'octets hexadécimaux</returns>
        public static byte[] StringToByteArray(string hex)
        {
            // Performs no checks. Null input throws, and an odd length makes the last Substring
            // throw ArgumentOutOfRangeException.
            return Enumerable.Range(0, hex.Length)
                     .Where(x => x % 2 == 0)
                     .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                     .ToArray();
        }

        /// <summary>
        /// Convertit un entier en chaine de 16 caractères Binaire
        /// </summary>
        /// <param name="nb">Entier</param>
        /// <returns>Chaine de 16 caractères Binaire</returns>
        public static string IntToBin16(int nb)
        {
            // Pads to 16 but never truncates. Values above 65535 give longer strings, and negative
            // values give 32 two's-complement digits.
            return Convert.ToString(nb, 2).PadLeft(16, '0');
        }

        /// <summary>
        /// Convertit une chaine de caractère en chaine de caractères binaires
        /// </summary>
        /// <param name="data">Chaine de caractères</param>
        /// <returns>Chaine de caractères Binaire</returns>
        public static string StringToBinary(string data)
        {
            var sb = new StringBuilder();

            foreach (var character in data)
            {
                // The char goes through the int overload, so characters above 255 produce more
                // than eight digits and the output loses fixed width.
                sb.Append(Convert.ToString(character, 2).PadLeft(8, '0'));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Convertit une chaine de caractères en un type Double
        /// </summary>
        /// <param name="d">Chaine de caractères</param>
        /// <returns>Double</returns>
        public static double StringToDouble(string d)
        {
            // Accepts either a comma or a dot as the decimal separator, for example "3,5" gives
            // 3.5 under any culture.
            return Convert.ToDouble(d.Replace(",", "."), NumberFormatInfo.InvariantInfo);
        }
    }
}
