/*
 * Subtracts the whole days elapsed since otherdate from daystotal, and returns null when no date
 * is given.
 */
namespace SolveTia.Utils;

public static class DateComputer
{
    public static int? CalculDaysRestantsBetweentoNumberOfDays(int daystotal, DateTime? otherdate)
    {
        if (otherdate != null)
        {
            return daystotal - (int)(DateTime.Now - otherdate.Value).TotalDays;
        }
        return null;
    }
}
