/*
 * Decodes a Base64 string and re-encodes its bytes as hexadecimal text.
 */
using Org.BouncyCastle.Utilities.Encoders;

namespace SolveTia.Utils.Converters.TypesConverters;

public static class Base64Converters
{
    public static string Base64ToHex(string b64)
    {
        return (Hex.ToHexString(Base64.Decode(b64)));
    }
}
