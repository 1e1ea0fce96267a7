/*
 * Picks the largest unit that divides a duration in seconds with no remainder, trying days, then
 * hours, then minutes, and falling back to seconds. GetValueAndSelectedUnity returns a unit code
 * (3 day, 2 hour, 1 minute, 0 second) with the count. ConvertToMaxUnit makes the same choice but
 * returns space-prefixed text with a singular or plural label.
 */
using SolveTia.Resources.Strings;

namespace SolveTia.Utils.Converters.UnitsConverters;

public static class TimeToMaxUnitConverter
{
    public static Tuple<int, uint> GetValueAndSelectedUnity(double valueInSeconds)
    {
        double day = valueInSeconds / 86400.0;
        double hour = valueInSeconds / 3600.0;
        double minute = valueInSeconds / 60.0;

        // Checks run from the largest unit down, so 7200 gives (2, 2) rather than 120 minutes, and
        // 0 gives (3, 0) because 0 % 1 == 0.
        if (day % 1 == 0)
        {
            return new Tuple<int, uint>(3, (uint)day);
        }

        if (hour % 1 == 0)
        {
            return new Tuple<int, uint>(2, (uint)hour);
        }

        if (minute % 1 == 0)
        {
            return new Tuple<int, uint>(1, (uint)minute);
        }

        return new Tuple<int, uint>(0, (uint)valueInSeconds);
    }
    
    public static string ConvertToMaxUnit(double valueInSeconds)
    {
        double day = valueInSeconds / 86400.0;
        double hour = valueInSeconds / 3600.0;
        double minute = valueInSeconds / 60.0;

        if (day % 1 == 0)
        {
            return day > 1 ? " " + day.ToString() + " " + AppRes.days : " " + day.ToString() + " " + AppRes.day;
        }

        if (hour % 1 == 0)
        {
            return hour > 1 ? " "+ hour.ToString() + " " + AppRes.hours : " "+ hour.ToString() + " " + AppRes.hour;
        }

        if (minute % 1 == 0)
        {
            return minute > 1 ? " "+ minute.ToString() + " minutes" : " "+ minute.ToString() + " minute";
        }

        return valueInSeconds > 1 ? " "+ valueInSeconds.ToString() + " " + AppRes.seconds : " "+ valueInSeconds.ToString() + " "+ AppRes.second;
    }
}
