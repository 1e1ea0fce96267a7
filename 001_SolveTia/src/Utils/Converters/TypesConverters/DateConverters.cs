using System;

namespace SolveTia.Utils.Converters.TypesConverters;

public static class DateConverters
{
    /// <summary>
    /// convert timestamp to date string
    /// </summary>
    /// <param name="timestamp"> timestamp to convert</param>
    /// <returns> date, format: dd/MM/yyyy </returns>
    public static string ConvertTimestampToString_DD_MM_YYYY(this int timestamp)
    {
        // ToLocalTime treats this unspecified-kind value as UTC, giving the epoch in local time.
        DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
        // Zero means no date and is shown as "-".
        return timestamp != 0 ? date.AddSeconds(timestamp).ToString("dd/MM/yyyy") : "-";
    }
}
