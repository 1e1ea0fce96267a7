/*
 * Extension methods that turn numbers into display text. Doubles and floats get two decimals, or a
 * dash when NaN. Ints get two decimals, and identifiers are padded to at least two digits.
 */
namespace SolveTia.Extensions
{
    public static class StringExtension
    {
        public static string FormatToString(this double value)
        {
            if (!double.IsNaN(value))
            {
                return value.ToString("0.00");
            }
            else
            {
                return "-";
            }
        }

        public static string FormatToString(this float value)
        {
            if (!float.IsNaN(value))
            {
                return value.ToString("0.00");
            }
            else
            {
                return "-";
            }
        }

        public static string FormatToString(this int value)
        {
            return value.ToString("0.00");
        }

        public static string FormatIdentifiersToString(this int value)
        {
            // The "00" format pads to at least two digits without cutting longer values, so 7
            // becomes "07" and 123 stays "123".
            return value.ToString("00");
        }
    }
}
