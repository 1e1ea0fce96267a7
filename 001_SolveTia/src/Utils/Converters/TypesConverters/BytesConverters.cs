using System.Text;

namespace SolveTia.Utils.Converters.TypesConverters;

public static class BytesConverters
{
    /// <summary>
    /// Convert a byte array to a string
    /// </summary>
    /// <param name="tab"> byte array </param>
    /// <param name="skip"> at where start read </param>
    /// <param name="take"> reading size </param>
    /// <param name="lambda"> function which take a byte and return a string (c => c.ToString("X")) can convert to hexa </param>
    public static string ConvertBytesArraytoString(this byte[] tab, int skip, int take, Func<byte, string> lambda)
    {
        // Skip and Take stop at the array end, so a range past it gives a shorter or empty string.
        // With c => c.ToString("X"), 0x0A gives "A" with no leading zero.
        return string.Join("", tab.Skip(skip).Take(take).AsEnumerable().Select(lambda));
    }

    /// <summary>
    /// convert a byte array to an ascii string 
    /// </summary>
    /// <param name="tab"> byte array </param>
    /// <param name="skip"> at where start read </param>
    /// <example> 0, 65, 66 => SAB --> 66, 65, 67, 0, 0, 0 => BAC => take all byte with index upper than skip argument, and read until an 0</example>
    public static string ConvertBytesArrayToAscii(this byte[] tab, int skip)
    {
        // Stops at the first zero byte or the array end. UTF-8 decoding leaves plain ASCII bytes
        // unchanged.
        return Encoding.UTF8.GetString(
            tab
            .Skip(skip)
            .TakeWhile(t => t != 0)
            .ToArray());
    }

    /// <summary>
    /// convert a byte array to an ascii string 
    /// </summary>
    /// <param name="tab"> byte array </param>
    /// <param name="takewhile"> lambda which read until a condition is true </param>
    /// <example> 0, 65, 66 => SAB --> 66, 65, 67, 0, 0, 0 => BAC => read until an 0</example>
    public static string ConvertBytesArrayToAscii(this byte[] tab, Func<byte, bool> takewhile)
    {
        // Reads from index 0 while the predicate holds; the first failing byte and everything
        // after it are dropped.
        return Encoding.UTF8.GetString(
            tab
            .TakeWhile(takewhile)
            .ToArray());
    }

    /// <summary>
    /// Convert a byte array to MacAddress
    /// </summary>
    /// <param name="tab"> byte array</param>
    /// <param name="startindex"> at where start reading </param>
    /// <param name="size"> reading size </param>
    public static string ConvertBytesArraytoMacAddress(this byte[] tab, int startindex, int size)
    {
        // Initial capacity for six bytes: 6 * 2 hex digits + 5 colons = 17.
        StringBuilder macaddresstr = new(17);

        // Indexes tab directly, so a range past the end throws, unlike the Linq-based readers.
        for (int i = startindex; i < startindex + size; i++)
        {
            string s = $"{tab[i]:X}";
            // "X" drops the leading zero, so 0x0A gives "A", which is padded to "0A".
            if (s.Length == 1)
            {
                s = s.PadLeft(2, '0');
            }

            macaddresstr.Append(s + ":");
        }

        // Drops the trailing colon. With size 0 the builder is empty and Remove throws.
        macaddresstr.Remove(macaddresstr.Length - 1, 1);

        return macaddresstr.ToString();
    }

    /// <summary>
    /// Concatanate 2 byte arrays
    /// </summary>
    public static byte[] ConcatBytesArray(this byte[] tab, byte[] tab2)
    {
        var tableau1 = tab.ToArray();
        var tableau2 = tab2.ToArray();

        // The result holds tab followed by tab2, e.g. {1,2} and {3} give {1,2,3}.
        var resultat = new byte[tableau1.Length + tableau2.Length];

        tableau1.CopyTo(resultat, 0);
        tableau2.CopyTo(resultat, tableau1.Length);

        return resultat;
    }

    /// <summary>
    /// convert a byte array value to a double value
    /// </summary>
    /// <param name="tab"> byte array</param>
    /// <param name="index"> at where start reading </param>
    /// <param name="size"> reading size </param>
    public static double ConvertBytesArrayToDouble(this byte[] tab, int index, int size)
    {
        // BitConverter reads eight bytes in platform byte order. Fewer than eight taken bytes
        // throws; extra bytes are ignored.
        return BitConverter.ToDouble(tab.Skip(index).Take(size).ToArray(), 0);
    }

    /// <summary>
    /// convert a byte array value to a int value
    /// </summary>
    /// <param name="tab"> byte array</param>
    /// <param name="index"> at where start reading </param>
    /// <param name="size"> reading size </param>
    public static int ConvertBytesArrayToInt32(this byte[] tab, int index, int size)
    {
        byte[] buffer = tab.Skip(index).Take(size).ToArray();

        // Only a 3-byte read is padded, with one zero high byte. On little-endian hosts {01,02,03}
        // reads as 0x030201. The loop runs at most once. A 1- or 2-byte read is not padded and
        // throws.
        while (buffer.Length == 3)
        {
            buffer = buffer.ConcatBytesArray(new byte[] { 0x00 });
        }

        return BitConverter.ToInt32(buffer, 0);
    }

    /// <summary>
    /// convert a byte array value to a int value
    /// </summary>
    /// <param name="tab"> byte array</param>
    /// <param name="index"> at where start reading </param>
    /// <param name="size"> reading size </param>
    public static uint ConvertBytesArrayToUInt32(this byte[] tab, int index, int size)
    {
        byte[] buffer = tab.Skip(index).Take(size).ToArray();

        // Same 3-byte padding rule as ConvertBytesArrayToInt32.
        while (buffer.Length == 3)
        {
            buffer = buffer.ConcatBytesArray(new byte[] { 0x00 });
        }

        return BitConverter.ToUInt32(buffer, 0);
    }

    /// <summary>
    /// convert a byte array value to a ulong value
    /// </summary>
    /// <param name="tab"> byte array</param>
    /// <param name="index"> at where start reading </param>
    /// <param name="size"> reading size </param>
    public static ulong ConvertBytesArrayToUInt64(this byte[] tab, int index, int size)
    {
        var buffer = tab.Skip(index).Take(size).ToArray();
        var bufferadd = new byte[] { };

        // Pads with zeros up to eight bytes, so {01,02} reads as 0x0201 on little-endian hosts.
        // Bytes beyond eight are ignored.
        while ((8 - (buffer.Length + bufferadd.Length)) > 0)
        {
            bufferadd = bufferadd.ConcatBytesArray(new byte[] { 0x00 });
        }

        buffer = buffer.ConcatBytesArray(bufferadd);

        return BitConverter.ToUInt64(buffer, 0);
    }

    /// <summary>
    /// convert a byte array value to a short value
    /// </summary>
    /// <param name="tab"> byte array</param>
    /// <param name="index"> at where start reading </param>
    /// <param name="size"> reading size </param>
    public static ushort ConvertBytesArrayToInt16(this byte[] tab, int index, int size)
    {
        // Reads an unsigned 16-bit value. At least two taken bytes are needed, or BitConverter
        // throws.
        return BitConverter.ToUInt16(tab.Skip(index).Take(size).ToArray(), 0);
    }

    /// <summary>
    /// convert a byte array value to a float value
    /// </summary>
    /// <param name="tab"> byte array</param>
    /// <param name="index"> at where start reading </param>
    /// <param name="size"> reading size </param>
    public static float ConvertBytesArrayToFloat(this byte[] tab, int index, int size)
    {
        // Needs at least four taken bytes; any extra bytes are ignored.
        return BitConverter.ToSingle(tab.Skip(index).Take(size).ToArray(), 0);
    }
}
