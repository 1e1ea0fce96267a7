/*
 * Converts nanoseconds to microseconds by integer division, dropping the remainder (1999 gives 1).
 */
namespace SolveTia.Utils.Converters.UnitsConverters;

public static class TimeConverter
{
    public static int ConvertNanoSecondsToMicroSeconds(this int nanosecond)
    {
        return (nanosecond / 1000);
    }
}
