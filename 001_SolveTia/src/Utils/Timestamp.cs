/*
 * Counts whole seconds from the start of 1970 on the local clock, not UTC, in both directions of
 * conversion.
 */
namespace SolveTia.Utils;

public class Timestamp
{
    public int Time { get; set; }

    public Timestamp()
    {
        Time = (int)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
    }

    public static DateTime TimeStampToDate(int timeStamp)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local).AddSeconds(timeStamp);
    }
}
