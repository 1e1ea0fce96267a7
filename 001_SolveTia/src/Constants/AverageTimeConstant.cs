/*
 * Shared averaging windows of 60 for dose rate, count rate and temperature.
 */
namespace SolveTia.Constants;

public static class AverageTimeConstant
{
    public const int DoseRateAverageTime = 60;
    public const int CountRateAverageTime = 60;
    public const int TemperatureAverageTime = 60;
}
